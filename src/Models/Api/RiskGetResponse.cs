using System.Collections.Generic;

namespace Valdeto.Selrazo.Models.Api
{
    /// <summary>
    /// Ответ с отчетом по рисковым событиям
    /// </summary>
    public class RiskGetResponse : BaseResponse
    {
        /// <summary>
        /// Количество событий по рискам
        /// </summary>
        public List<ModelRiskCount> List { get; set; }

        /// <summary>
        /// Показатели реестров
        /// </summary>
        public ModelStatReg StatReg { get; set; }

        /// <summary>
        /// Показатели депозитариев
        /// </summary>
        public ModelStatDepo StatDepo { get; set; }

        /// <summary>
        /// Показатели спецдепозитариев
        /// </summary>
        public ModelStatSpecdep StatSpecdep { get; set; }

        /// <summary>
        /// Собственные показатели реестров
        /// </summary>
        public ModelStatReg StatRegSelf { get; set; }

        /// <summary>
        /// Собственные показатели депозитариев
        /// </summary>
        public ModelStatDepo StatDepoSelf { get; set; }

        /// <summary>
        /// Собственные показатели спецдепозитариев
        /// </summary>
        public ModelStatSpecdep StatSpecdepSelf { get; set; }
    }
}
