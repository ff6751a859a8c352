using System;

namespace Valdeto.Selrazo.Models.Api
{
    /// <summary>
    /// Запрос на добавление рискового события
    /// </summary>
    public class RiskPostRequest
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
