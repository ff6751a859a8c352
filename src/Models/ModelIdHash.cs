namespace Valdeto.Selrazo.Models
{
    /// <summary>
    /// Идентификатор и HASH рискового события
    /// </summary>
    public class ModelIdHash
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// HASH
        /// </summary>
        public string Hash { get; set; }
    }
}
