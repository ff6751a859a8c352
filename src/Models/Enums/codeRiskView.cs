namespace Valdeto.Selrazo.Models.Enums
{
    /// <summary>
    /// Какие рисковые события попадают в отчет
    /// </summary>
    public enum codeRiskView
    {
        /// <summary>
        /// Все данные
        /// </summary>
        All,

        /// <summary>
        /// Собственные данные
        /// </summary>
        View
    }
}
