/*
 * Supplies the repository for the weather data list. It is built anew on each read of the
 * property, with an accessor that maps each list field onto a WeatherModuleWeatherInfoEntity
 * property.
 */
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Репозитории модуля DALTEDOR.Typical.Repository.WeatherModule.WeatherModule
    /// </summary>
    public class WeatherModuleModule
    {

        #region Репозиторий WeatherModuleWeatherInfoRepository: список - Данные о погоде

        /// <summary>
        /// Репозиторий для работы со списком - Данные о погоде
        /// </summary>
        public WeatherModuleWeatherInfoRepository WeatherInfoRepository
        {
            // No caching: every access constructs a new repository, mapping set and accessor.
            get
            {

                var weatherInfoRepository = new WeatherModuleWeatherInfoRepository();
                // Field and property names match except Title, which lands in CityName: a row with
                // Title "Moscow" yields an entity whose CityName is "Moscow". The degree fields
                // feed int properties. Created is not listed because the entity reads it straight
                // from the list item. As elsewhere, only the ID mapping passes true.
                weatherInfoRepository.ListItemAccessor =
                                        new ListItemAccessor<WeatherModuleWeatherInfoEntity>
                                        {
                                            ListItemFieldMapper = new ListItemFieldMapper(
                                                new FieldToEntityPropertyMapping("ID", "ID", true),
                                                new FieldToEntityPropertyMapping("Title", "CityName", false),
                                                new FieldToEntityPropertyMapping("CityCode", "CityCode", false),
                                                new FieldToEntityPropertyMapping("TodayWeatherImageName", "TodayWeatherImageName", false),
                                                new FieldToEntityPropertyMapping("TomorrowWeatherImageName", "TomorrowWeatherImageName", false),
                                                new FieldToEntityPropertyMapping("NowDegrees", "NowDegrees", false),
                                                new FieldToEntityPropertyMapping("NowWeatherDesc", "NowWeatherDesc", false),
                                                new FieldToEntityPropertyMapping("TodayMinDegrees", "TodayMinDegrees", false),
                                                new FieldToEntityPropertyMapping("TodayMaxDegrees", "TodayMaxDegrees", false),
                                                new FieldToEntityPropertyMapping("TomorrowMinDegrees", "TomorrowMinDegrees", false),
                                                new FieldToEntityPropertyMapping("TomorrowMaxDegrees", "TomorrowMaxDegrees", false)),
                                            ListName = "Данные о погоде"
                                        };
                // Returned with the accessor already attached, so
                // WeatherModuleWeatherInfoRepository, which adds no members of its own, is usable
                // straight away.
                return weatherInfoRepository;
            }
        }

        #endregion

    }
}
