using System;

namespace Valdeto.Selrazo.Models.Api
{
    /// <summary>
    /// Ответ с найденным рисковым событием
    /// </summary>
    public class RiskFindPostResponse : BaseResponse
    {
        /// <summary>
        /// Идентификатор риска
        /// </summary>
        public int VocRiskId { get; set; }

        /// <summary>
        /// Дата совершения
        /// </summary>
        public DateTime DateRisk { get; set; }

        /// <summary>
        /// Дата выявления
        /// </summary>
        public DateTime DateDetect { get; set; }
    }
}
