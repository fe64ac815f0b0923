// log4net reads its settings from the log4net section of DiaCamAutoUpdate.exe.config.
[assembly: log4net.Config.XmlConfigurator]
