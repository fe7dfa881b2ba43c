using NPOI.SS.UserModel;

namespace ReportGenerating
{
    /// <summary>
    /// Класс, в котором параметр нельзя заменить СРАЗУ, поскольку, в отличии от обычных ячеек, он относиться к верхнему и нижнему колонтитуду.
    /// </summary>
    internal class HeaderFooterLink
    {
        /// <summary>
        /// Ссылается на объект свойства верхнего или нижнего колонтитула.
        /// </summary>
        IHeaderFooter headerFooter;

        /// <summary>
        /// Значение колонтитула.
        /// </summary>
        public string Value
        {
            get
            {
                switch (Pos)
                {
                    case Position.Center:
                        return headerFooter.Center;
                    case Position.Left:
                        return headerFooter.Left;
                    case Position.Right:
                        return headerFooter.Right;
                    default:
                        return null;
                }
            }
            set
            {
                switch (Pos)
                {
                    case Position.Left:
                        headerFooter.Left = value;
                        break;
                    case Position.Right:
                        headerFooter.Right = value;
                        break;
                    case Position.Center:
                        headerFooter.Center = value;
                        break;
                }
            }
        }
        
        /// <summary>
        /// Тип расположения ссылки.
        /// </summary>
        public Position Pos { get; set; }

        public HeaderFooterLink(IHeaderFooter headerFooter, Position pos)
        {
            this.headerFooter = headerFooter;
            Pos = pos;
        }

        /// <summary>
        /// Перечислитель, указывающий на место расположения ссылки.
        /// </summary>
        public enum Position
        {
            Left,
            Right,
            Center
        }
    }
}
