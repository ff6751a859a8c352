namespace Valdeto.Selrazo.Models
{
    /// <summary>
    /// Подвид риска
    /// </summary>
    public class ModelVocRiskKindSub
    {
        /// <summary>
        /// Идентификатор подвида
        /// </summary>
        public int VocRiskKindSubId { get; set; }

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
