using Valdeto.Selrazo.Models.Enums;

namespace Valdeto.Selrazo.Models.Api
{
    /// <summary>
    /// Запрос отчета по рисковым событиям
    /// </summary>
    public class RiskGetRequest
    {
        /// <summary>
        /// Квартал
        /// </summary>
        public int Quarter { get; set; }

        /// <summary>
        /// Год
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// Дата, по которой отбираются события
        /// </summary>
        public codeRiskDate RiskDate { get; set; }

        /// <summary>
        /// Все или собственные события
        /// </summary>
        public codeRiskView RiskView { get; set; }
    }
}
