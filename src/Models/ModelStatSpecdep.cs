namespace Valdeto.Selrazo.Models
{
    /// <summary>
    /// Показатели спецдепозитариев
    /// </summary>
    public class ModelStatSpecdep
    {
        /// <summary>
        /// Стоимость контролируемого имущества
        /// </summary>
        public decimal AmountOfControlledProperty { get; set; }

        /// <summary>
        /// Количество фондов
        /// </summary>
        public int CountFond { get; set; }

        /// <summary>
        /// Количество портфелей
        /// </summary>
        public int CountPortfolio { get; set; }

        /// <summary>
        /// Количество управляющих компаний
        /// </summary>
        public int CountUK { get; set; }

        /// <summary>
        /// Собственный капитал
        /// </summary>
        public decimal SobcapInsur { get; set; }
    }
}
