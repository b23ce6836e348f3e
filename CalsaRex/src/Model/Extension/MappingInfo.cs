using System;

namespace CalsaRex.Model.Extension
{
    /// <summary>
    /// Класс для хранения информации об объекте из маппинга
    /// </summary>
    [Serializable]
    public class MappingInfo
    {
        /// <summary>
        /// Путь к файлу (локальный)
        /// </summary>
        public String LocalPath { get; set; }
        /// <summary>
        /// Размер файла (локальный)
        /// </summary>
        public long LocalSize { get; set; }
        /// <summary>
        /// Дата модификации (локальный)
        /// </summary>
        public DateTime LocalModDate { get; set; }

        /// <summary>
        /// Путь к файлу (в облаке) 
        /// </summary>
        public String ServerPath { get; set; }
        /// <summary>
        /// Размер файла в облаке
        /// </summary>
        public long ServerSize { get; set; }
        /// <summary>
        /// Дата модификации в облаке
        /// </summary>
        public DateTime? ServerModDate { get; set; }
    }
}
