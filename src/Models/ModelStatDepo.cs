namespace Valdeto.Selrazo.Models
{
    /// <summary>
    /// Показатели депозитариев
    /// </summary>
    public class ModelStatDepo
    {
        /// <summary>
        /// Количество депонентов
        /// </summary>
        public int CountDepo { get; set; }

        /// <summary>
        /// Рыночная стоимость ценных бумаг
        /// </summary>
        public decimal MarketValueOfSecurities { get; set; }
    }
}
