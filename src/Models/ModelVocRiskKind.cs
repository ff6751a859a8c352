namespace Valdeto.Selrazo.Models
{
    /// <summary>
    /// Вид риска
    /// </summary>
    public class ModelVocRiskKind
    {
        /// <summary>
        /// Идентификатор вида
        /// </summary>
        public int VocRiskKindId { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name { get; set; }
    }
}
