namespace Valdeto.Selrazo.Models
{
    /// <summary>
    /// Строка отчета по рисковым событиям
    /// </summary>
    public class ModelRiskCountStat
    {
        /// <summary>
        /// Номер строки
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Количество
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Уровень: 1 - вид, 2 - подвид, 3 - риск
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Есть показатели реестров
        /// </summary>
        public bool IsReg { get; set; }

        /// <summary>
        /// Есть показатели депозитариев
        /// </summary>
        public bool IsDepo { get; set; }

        /// <summary>
        /// Есть показатели спецдепозитариев
        /// </summary>
        public bool IsSpecdep { get; set; }

        /// <summary>
        /// На акционеров
        /// </summary>
        public string CountShareholder { get; set; }

        /// <summary>
        /// На эмитентов
        /// </summary>
        public string CountIssuer { get; set; }

        /// <summary>
        /// На операции
        /// </summary>
        public string CountOper { get; set; }

        /// <summary>
        /// На собственный капитал реестров
        /// </summary>
        public string SobcapInsur { get; set; }

        /// <summary>
        /// На выручку
        /// </summary>
        public string Finance { get; set; }

        /// <summary>
        /// На депонентов
        /// </summary>
        public string CountDepo { get; set; }

        /// <summary>
        /// На рыночную стоимость ценных бумаг
        /// </summary>
        public string MarketValueOfSecurities { get; set; }

        /// <summary>
        /// На стоимость контролируемого имущества
        /// </summary>
        public string AmountOfControlledProperty { get; set; }

        /// <summary>
        /// На фонды
        /// </summary>
        public string CountFond { get; set; }

        /// <summary>
        /// На портфели
        /// </summary>
        public string CountPortfolio { get; set; }

        /// <summary>
        /// На управляющие компании
        /// </summary>
        public string CountUK { get; set; }

        /// <summary>
        /// На собственный капитал спецдепозитариев
        /// </summary>
        public string SobcapInsurSD { get; set; }
    }
}
