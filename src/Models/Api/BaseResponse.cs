namespace Valdeto.Selrazo.Models.Api
{
    /// <summary>
    /// Базовый ответ сервиса
    /// </summary>
    public class BaseResponse
    {
        /// <summary>
        /// Состояние: 1 - выполнено, 0 - ошибка
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// Текст ошибки
        /// </summary>
        public string Error { get; set; }
    }
}
