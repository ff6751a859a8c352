namespace Valdeto.Selrazo.Models.Enums
{
    /// <summary>
    /// Дата, по которой отбираются рисковые события
    /// </summary>
    public enum codeRiskDate
    {
        /// <summary>
        /// Дата совершения
        /// </summary>
        DateRisk,

        /// <summary>
        /// Дата выявления
        /// </summary>
        DateDetect
    }
}
