// log4net reads its configuration (the log4net section of SyncWeatherJob.exe.config) when Program first asks for a logger.
[assembly: log4net.Config.XmlConfigurator]
