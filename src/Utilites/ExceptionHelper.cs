using System;
using System.Text;

namespace Valdeto.Selrazo.Utilites
{
    /// <summary>
    /// Текст ошибок
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// Сообщение исключения и всех вложенных исключений, по одному в строке
        /// </summary>
        public static string getException(Exception exception)
        {
            StringBuilder text = new StringBuilder(exception.Message);

            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
            {
                text.Append(Environment.NewLine).Append(inner.Message);
            }

            return text.ToString();
        }
    }
}
