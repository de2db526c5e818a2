@rem Stand-in for the launcher that Installer.NET carries and starts; the real launcher replaces it.
@echo Stand-in launcher started from %~dp0
@pause
