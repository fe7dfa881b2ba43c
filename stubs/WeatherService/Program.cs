// Stands in for the weather web service that SyncWeatherJob's WeatherSynchronizer calls, in the shape of the public weather
// API its options name (Appid, CityID, Units, Lang; the city codes of DALTEDOR.Typical.SharePointDataModel's weather list are that API's city ids):
//   GET /data/2.5/weather?id=&units=&lang=&appid=               current weather of a city
//   GET /data/2.5/forecast/daily?id=&cnt=&units=&lang=&appid=   one entry per day from today
// The cities it knows come from its settings ("Cities": id -> name); an unknown id answers 404 "city not found",
// a request without appid 401. The weather is computed, not stored: a seasonal curve plus an offset drawn from the
// city id and the date, so one city on one day always gets the same answer. Units: standard (kelvin, the default),
// metric (celsius), imperial (fahrenheit); descriptions in Russian for lang=ru, else English.
namespace WeatherService;

public static class Server
{
    // Condition code, group, icon (without the day/night letter), Russian and English description.
    static readonly (int Id, string Main, string Icon, string Ru, string En)[] Conditions =
    {
        (800, "Clear", "01", "ясно", "clear sky"),
        (801, "Clouds", "02", "небольшая облачность", "few clouds"),
        (803, "Clouds", "04", "облачно с прояснениями", "broken clouds"),
        (500, "Rain", "10", "небольшой дождь", "light rain"),
        (600, "Snow", "13", "небольшой снег", "light snow"),
    };

    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        var app = builder.Build();
        var cities = app.Configuration.GetSection("Cities").GetChildren().ToDictionary(c => c.Key, c => c.Value ?? c.Key);

        IResult? Refused(HttpRequest request, out int cityId, out string name)
        {
            name = "";
            cityId = 0;
            if (string.IsNullOrEmpty(request.Query["appid"]))
                return Results.Json(new { cod = 401, message = "Invalid API key." }, statusCode: 401);
            var id = request.Query["id"].ToString();
            if (!cities.TryGetValue(id, out name!) || !int.TryParse(id, out cityId))
                return Results.Json(new { cod = "404", message = "city not found" }, statusCode: 404);
            return null;
        }

        app.MapGet("/data/2.5/weather", (HttpRequest request) =>
        {
            if (Refused(request, out var cityId, out var name) is { } refusal) return refusal;
            var now = DateTime.Now;
            var day = Day(cityId, DateOnly.FromDateTime(now));
            // Coldest at 4 in the morning, warmest at 4 in the afternoon.
            var temp = day.Min + (day.Max - day.Min) * (1 - Math.Cos(2 * Math.PI * (now.TimeOfDay.TotalHours - 4) / 24)) / 2;
            var units = request.Query["units"].ToString();
            return Results.Json(new
            {
                id = cityId,
                name,
                dt = new DateTimeOffset(now).ToUnixTimeSeconds(),
                weather = new[] { Weather(day.Condition, request.Query["lang"], now.Hour is >= 6 and < 20 ? "d" : "n") },
                main = new { temp = In(units, temp), temp_min = In(units, day.Min), temp_max = In(units, day.Max) },
                cod = 200
            });
        });

        app.MapGet("/data/2.5/forecast/daily", (HttpRequest request) =>
        {
            if (Refused(request, out var cityId, out var name) is { } refusal) return refusal;
            var count = int.TryParse(request.Query["cnt"], out var cnt) ? Math.Clamp(cnt, 1, 16) : 7;
            var today = DateOnly.FromDateTime(DateTime.Now);
            var units = request.Query["units"].ToString();
            var list = Enumerable.Range(0, count).Select(i =>
            {
                var date = today.AddDays(i);
                var day = Day(cityId, date);
                return new
                {
                    dt = new DateTimeOffset(date.ToDateTime(new TimeOnly(12, 0))).ToUnixTimeSeconds(),
                    temp = new { day = In(units, (day.Min + day.Max) / 2), min = In(units, day.Min), max = In(units, day.Max) },
                    weather = new[] { Weather(day.Condition, request.Query["lang"], "d") }
                };
            }).ToArray();
            return Results.Json(new { city = new { id = cityId, name }, cod = "200", cnt = count, list });
        });

        return app;
    }

    /// <summary>A city's day in celsius: the season's mean shifted by the city and by a draw seeded with city and date.</summary>
    static (double Min, double Max, int Condition) Day(int cityId, DateOnly date)
    {
        var random = new Random(unchecked(cityId * 397 ^ date.DayNumber));
        var mean = 5 - 15 * Math.Cos(2 * Math.PI * (date.DayOfYear - 15) / 365.25) + cityId % 7 - 3 + random.NextDouble() * 8 - 4;
        var spread = 3 + random.NextDouble() * 4;
        var condition = random.Next(Conditions.Length - 1);
        if (Conditions[condition].Main == "Rain" && mean < 0) condition = Conditions.Length - 1;
        return (Math.Round(mean - spread, 2), Math.Round(mean + spread, 2), condition);
    }

    static object Weather(int condition, string? lang, string dayOrNight)
    {
        var c = Conditions[condition];
        return new { id = c.Id, main = c.Main, description = lang == "ru" ? c.Ru : c.En, icon = c.Icon + dayOrNight };
    }

    static double In(string units, double celsius) => Math.Round(units switch
    {
        "metric" => celsius,
        "imperial" => celsius * 9 / 5 + 32,
        _ => celsius + 273.15
    }, 2);
}
