namespace Valdeto.Selrazo.Models
{
    /// <summary>
    /// Элемент списка для отображения в комбо
    /// </summary>
    public class Combo
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Уровень: 1 - вид, 2 - подвид, 3 - риск
        /// </summary>
        public int Type { get; set; }
    }
}
