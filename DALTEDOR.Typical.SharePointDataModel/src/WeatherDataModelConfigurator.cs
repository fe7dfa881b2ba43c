/*
 * Defines the weather module in two matching layers: a list description that maps each column to a
 * property, and upgrade steps that create the list in SharePoint. Configure first declares the
 * WeatherInfo list with ten columns, then adds a version 0 to 1 step that creates an empty generic
 * list and a version 1 to 2 step that renames the Title column and adds the other nine columns.
 * Internal names, display names and types are repeated in both layers, so a column changed in one
 * layer must be changed in the other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.Typical.SharePointDataModel
{
    /// <summary>
    /// Настроить слой данных для модуля погоды
    /// </summary>
    public class WeatherDataModelConfigurator
    {
        #region Константы

        /// <summary>
        /// Shared by the list description and both upgrade steps, so all three always refer to the
        /// same list.
        /// </summary>
        private const string weatherInfoListInternalName = "WeatherInfo";

        #endregion Константы

        /// <summary>
        /// Настроить модель данных 
        /// </summary>
        public void Configure(DataModel dataModel)
        {
            // The contract rejects a null model before any of the three Module calls below can use
            // it.
            Contract.Requires(dataModel != null);

            // List description: Title keeps its built-in internal name but is mapped to the
            // property CityName, while columns without a PropertyName or PropertyType keep their
            // internal names and the default type. The five temperature columns are typed Int32 to
            // match the number columns that the version 1 to 2 step creates.
            dataModel.Module("WeatherModule")
                .List(new ListDefinition
                {
                    Title = "Данные о погоде",
                    InternalName = weatherInfoListInternalName
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Title",
                    DisplayName = "Наименование города",
                    PropertyName = "CityName"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "CityCode",
                    DisplayName = "Код города"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "TodayWeatherImageName",
                    DisplayName = "Наименование картинки (без расширения) для сегодняшней погоды"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "TomorrowWeatherImageName",
                    DisplayName = "Наименование картинки (без расширения) для завтрашней погоды"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "NowDegrees",
                    DisplayName = "Сейчас (градусов)",
                    PropertyType = typeof(Int32)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "NowWeatherDesc",
                    DisplayName = "Краткое описание текущей погоды"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "TodayMinDegrees",
                    DisplayName = "Сегодня минимум (градусов)",
                    PropertyType = typeof(Int32)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "TodayMaxDegrees",
                    DisplayName = "Сегодня максимум (градусов)",
                    PropertyType = typeof(Int32)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "TomorrowMinDegrees",
                    DisplayName = "Завтра минимум (градусов)",
                    PropertyType = typeof(Int32)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "TomorrowMaxDegrees",
                    DisplayName = "Завтра максимум (градусов)",
                    PropertyType = typeof(Int32)
                });


            // Version 0 to 1 only creates the generic list, which comes with the built-in Title
            // column. The custom columns are added in the next step, so a site already at version
            // 1 gets them through that step.
            dataModel.Module("WeatherModule")
                .Upgrade(0, 1, "")
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.CreateList
                {
                    Title = "Данные о погоде",
                    Description = "Список для хранения данных о погоде",
                    InternalName = weatherInfoListInternalName,
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.GenericList
                });

            // Version 1 to 2 runs on the list created at version 1. It first gives the existing
            // Title column the display name for the city name, then adds three text columns for
            // the city code and the weather image names, a text column for the current weather
            // description and five number columns for temperatures. Every added column is
            // Required, so new items must supply all of them. Number columns use automatic decimal
            // places, and their internal names must match the Int32 columns in the list
            // description above.
            dataModel.Module("WeatherModule")
                .Upgrade(1, 2, "")
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.RenameListColumn
                {
                    InternalName = "Title",
                    ListInternalName = weatherInfoListInternalName,
                    NewDisplayName = "Наименование города"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList
                {
                    InternalName = "CityCode",
                    ListInternalName = weatherInfoListInternalName,
                    DisplayName = "Код города",
                    Required = true,
                    Description = "Коды городов - см. http://openweathermap.org/help/city_list.txt"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList
                {
                    InternalName = "TodayWeatherImageName",
                    ListInternalName = weatherInfoListInternalName,
                    DisplayName = "Наименование картинки (без расширения) для сегодняшней погоды",
                    Required = true,
                    Description = "Наименования картинок - см. https://openweathermap.org/weather-conditions"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList
                {
                    InternalName = "TomorrowWeatherImageName",
                    ListInternalName = weatherInfoListInternalName,
                    DisplayName = "Наименование картинки (без расширения) для завтрашней погоды",
                    Required = true,
                    Description = "Наименования картинок - см. https://openweathermap.org/weather-conditions"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddNumberColumnToList
                {
                    InternalName = "NowDegrees",
                    ListInternalName = weatherInfoListInternalName,
                    DisplayName = "Сейчас (градусов)",
                    Required = true,
                    CountDecimalPlaces = SPNumberFormatTypes.Automatic
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList
                {
                    InternalName = "NowWeatherDesc",
                    ListInternalName = weatherInfoListInternalName,
                    DisplayName = "Краткое описание текущей погоды",
                    Required = true
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddNumberColumnToList
                {
                    InternalName = "TodayMinDegrees",
                    ListInternalName = weatherInfoListInternalName,
                    DisplayName = "Сегодня минимум (градусов)",
                    Required = true,
                    CountDecimalPlaces = SPNumberFormatTypes.Automatic
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddNumberColumnToList
                {
                    InternalName = "TodayMaxDegrees",
                    ListInternalName = weatherInfoListInternalName,
                    DisplayName = "Сегодня максимум (градусов)",
                    Required = true,
                    CountDecimalPlaces = SPNumberFormatTypes.Automatic
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddNumberColumnToList
                {
                    InternalName = "TomorrowMinDegrees",
                    ListInternalName = weatherInfoListInternalName,
                    DisplayName = "Завтра минимум (градусов)",
                    Required = true,
                    CountDecimalPlaces = SPNumberFormatTypes.Automatic
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddNumberColumnToList
                {
                    InternalName = "TomorrowMaxDegrees",
                    ListInternalName = weatherInfoListInternalName,
                    DisplayName = "Завтра максимум (градусов)",
                    Required = true,
                    CountDecimalPlaces = SPNumberFormatTypes.Automatic
                });

        }
    }
}
