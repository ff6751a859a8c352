using System;

using Valdeto.Selrazo.Utilites;

using Xunit;

namespace Valdeto.Selrazo.Tests
{
    /// <summary>
    /// Правила, на которых стоят проверки добавления, изменения и показ ошибок
    /// </summary>
    public class HelperTests
    {
        #region CommonHelper

        /// <summary>
        /// Дата в формате dd.MM.yyyy дает этот день
        /// </summary>
        [Fact]
        public void ToDateTime_ParsesExactFormat()
        {
            Assert.Equal(new DateTime(2026, 3, 15), CommonHelper.ToDateTime("15.03.2026", "dd.MM.yyyy"));
        }

        /// <summary>
        /// Пустая строка, другой формат и несуществующая дата дают null
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("2026-03-15")]
        [InlineData("31.02.2026")]
        public void ToDateTime_ReturnsNullForBadText(string value)
        {
            Assert.Null(CommonHelper.ToDateTime(value, "dd.MM.yyyy"));
        }

        #endregion

        #region ExceptionHelper

        /// <summary>
        /// Текст ошибки содержит сообщение вложенного исключения
        /// </summary>
        [Fact]
        public void GetException_IncludesInnerMessage()
        {
            string text = ExceptionHelper.getException(new Exception("Ошибка запроса", new Exception("Нет соединения")));

            Assert.Equal("Ошибка запроса" + Environment.NewLine + "Нет соединения", text);
        }

        #endregion
    }
}
