namespace DALTEDOR.Caml
{
    /// <summary>
    /// Условие фильтра: имя элемента CAML (Le - то же, что Leq).
    /// </summary>
    public enum FilterType
    {
        Eq,
        Neq,
        Gt,
        Geq,
        Lt,
        Leq,
        Le,
        IsNull,
        IsNotNull,
        BeginsWith,
        Contains,
        DateRangesOverlap,
        /// <summary>Многозначное поле содержит значение (элемент Includes).</summary>
        Membership1,
        /// <summary>Без границ: условие не накладывается.</summary>
        IncludeBetween
    }

    /// <summary>
    /// Тип значения фильтра. Поиск по подстановке и пользователю идёт по ID (LookupId="TRUE").
    /// </summary>
    public enum FilterValueType
    {
        Text,
        Number,
        Int,
        Integer,
        DateTime,
        Choice,
        ChoiceText,
        Lookup,
        LookupMulti,
        User,
        /// <summary>Текущий пользователь (UserID).</summary>
        UserID,
        UserMulti
    }

    public enum Operator
    {
        None,
        And,
        Or
    }

    public enum SortOrder
    {
        Ascending,
        Descending,
        Desc = Descending
    }

    /// <summary>
    /// Значения дат CAML (Today, Month...) и виды календарного представления.
    /// </summary>
    public enum DateTimeValues
    {
        Today,
        Day,
        Month,
        Announcements
    }

    public enum MembershipFilterType
    {
        CurrentUserGroups
    }
}
