using System.Collections.Generic;

namespace Valdeto.Selrazo.Models.Api
{
    /// <summary>
    /// Ответ с классификатором рисков
    /// </summary>
    public class VocRiskGetResponse : BaseResponse
    {
        /// <summary>
        /// Риски
        /// </summary>
        public List<ModelVocRisk> ListVocRisk { get; set; }

        /// <summary>
        /// Виды рисков
        /// </summary>
        public List<ModelVocRiskKind> ListVocRiskKind { get; set; }

        /// <summary>
        /// Подвиды рисков
        /// </summary>
        public List<ModelVocRiskKindSub> ListVocRiskKindSub { get; set; }
    }
}
