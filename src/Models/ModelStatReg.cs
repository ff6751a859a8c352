namespace Valdeto.Selrazo.Models
{
    /// <summary>
    /// Показатели реестров
    /// </summary>
    public class ModelStatReg
    {
        /// <summary>
        /// Количество акционеров
        /// </summary>
        public int CountShareholder { get; set; }

        /// <summary>
        /// Количество эмитентов
        /// </summary>
        public int CountIssuer { get; set; }

        /// <summary>
        /// Количество операций
        /// </summary>
        public int CountOper { get; set; }

        /// <summary>
        /// Собственный капитал
        /// </summary>
        public decimal SobcapInsur { get; set; }

        /// <summary>
        /// Выручка
        /// </summary>
        public decimal Finance { get; set; }
    }
}
