namespace Valdeto.Selrazo.Models.Api
{
    /// <summary>
    /// Ответ с правами пользователя
    /// </summary>
    public class RightsGetResponse : BaseResponse
    {
        /// <summary>
        /// Может видеть риски
        /// </summary>
        public bool View { get; set; }

        /// <summary>
        /// Может добавлять риски
        /// </summary>
        public bool Add { get; set; }

        /// <summary>
        /// Может редактировать риски
        /// </summary>
        public bool Edit { get; set; }

        /// <summary>
        /// Может удалять риски
        /// </summary>
        public bool Delete { get; set; }
    }
}
