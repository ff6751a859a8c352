namespace Valdeto.Selrazo.Models
{
    /// <summary>
    /// Риск классификатора
    /// </summary>
    public class ModelVocRisk
    {
        /// <summary>
        /// Идентификатор риска
        /// </summary>
        public int VocRiskId { get; set; }

        /// <summary>
        /// Идентификатор вида
        /// </summary>
        public int VocRiskKindId { get; set; }

        /// <summary>
        /// Идентификатор подвида
        /// </summary>
        public int VocRiskKindSubId { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name { get; set; }
    }
}
