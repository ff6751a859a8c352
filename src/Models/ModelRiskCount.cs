namespace Valdeto.Selrazo.Models
{
    /// <summary>
    /// Количество рисковых событий по риску
    /// </summary>
    public class ModelRiskCount
    {
        /// <summary>
        /// Идентификатор риска
        /// </summary>
        public int VocRiskId { get; set; }

        /// <summary>
        /// Количество
        /// </summary>
        public int Count { get; set; }
    }
}
