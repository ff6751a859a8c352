namespace Valdeto.Selrazo.Models.Api
{
    /// <summary>
    /// Ответ на добавление или изменение рискового события
    /// </summary>
    public class RiskPostResponse : BaseResponse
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
