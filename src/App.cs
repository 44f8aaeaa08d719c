/*
 * Startup turns command-line switches into static settings that the rest of the program reads:
 * playback style, secret mode, automatic theme, language, start time and the file list. It then
 * runs an instance check whose key depends on secret mode, hooks the colour theme, sets up the
 * jump list and shows the main window. The static helpers build desktop shortcuts, Send To entries
 * and the About dialog from that same static state. OnExit closes the instance check and frees the
 * theme hook.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using ControlLibrary;

namespace _3DPlayer;

public partial class App : Application
{
	/// <summary>
	/// Instance guard, used in OnStartup and closed in OnExit.
	/// </summary>
	private CurrentApp _currentApp = new CurrentApp();

	private const string AppID = "MelvoLia.3DPlayer.v1";

	public const string ArgsURL = "player3d-args:";

	public static PlayStyle Playback { get; private set; } = PlayStyle.Dark;
	public static string argName { get; private set; } = string.Empty;
	public static string WorkPath { get; private set; } = string.Empty;
	public static TimeSpan StartTime { get; set; } = TimeSpan.Zero;
	public static bool SecretMode { get; private set; } = false;
	public static bool StoreApp { get; private set; } = false;
	public static bool DarkMode { get; private set; } = true;
	public static bool AutoMode { get; private set; } = false;

	public static VersionInfo VerInfo { get; private set; } = new VersionInfo(Assembly.GetExecutingAssembly());
	/// <summary>
	/// Secret mode appends "Secret", so secret and normal instances are checked under different
	/// keys.
	/// </summary>
	private string MxKey => "MELVOLIA.3DPlayer" + (SecretMode ? "Secret" : "");
	public static string ModuleIcon => Path.Combine(WorkPath, "ModuleIcon.ico");
    public static string SecretIcon => Path.Combine(WorkPath, "SecretIcon.ico");

    protected override void OnStartup(StartupEventArgs e)
	{
		Win32API.SetProcessDpiAwarenessContext(Win32API.DPI_AWARENESS_CONTEXT.PER_MONITOR_AWARE_V2);
		base.OnStartup(e);
		var args = Environment.GetCommandLineArgs();
		// The store location returned here decides WorkPath, where the icon files and Send To
		// batch files live.
		StoreApp = Libs.GetStoreLocal(args[0], @"21568MelvoLia.3DPlayer", out string store);
		WorkPath = AssemblyData.GetFilePath(Assembly.GetExecutingAssembly(), store);
		string lang = string.Empty;
		string strTime = string.Empty;
		bool optNext = false;
		// ArgumentSplit also yields the starting value of argsNext, which the loop below may
		// extend or replace.
		var argRet = Libs.ArgumentSplit(e.Args, App.ArgsURL, out string argsNext);
		foreach (string arg in argRet)
		{
			switch (arg.ToLower())
			{
				case "/top":
					Playback = PlayStyle.Top;
					break;
				case "/chk":
					Playback = PlayStyle.Check;
					break;
				case "/sec":
					SecretMode = true;
					break;
				// "/doc" makes the next argument replace the whole file list if it names an
				// existing file; otherwise that argument is dropped.
				case "/doc":
					optNext = true;
					break;
				case "/ja":
					lang = "ja-JP";
					break;
				case "/en":
					lang = "en-US";
					break;
				case "/auto":
					AutoMode = true;
					DarkMode = false;
					break;

				default:
					if (optNext)
					{
						if (File.Exists(arg))
						{
							argsNext = arg;
						}
						optNext = false;
					}
					else if (arg.StartsWith("/t:", StringComparison.OrdinalIgnoreCase))
					{
						// For example, "/t:00:01:30" leaves "00:01:30", which is later parsed as
						// one minute thirty seconds.
						strTime = arg.Substring(3);
					}
					else
					{
						if (File.Exists(arg))
						{
							// Existing files are joined with '*', e.g. "a.mp4*b.mp4*"; any other
							// argument replaces everything gathered so far.
							argsNext += arg + "*";
						}
						else
						{
							argsNext = arg;
						}
					}
					break;
			}
		}
		//文化圏設定
		_3DPlayer.Properties.Resources.Culture = Lang.SetCultureInfo(lang);

		_3DPlayer.Properties.Settings.Default.LoadSetting();
		if (StoreApp)   //MS storeアプリの時
		{
            ControlLibrary.Libs.CopyModuleIcon(ModuleIcon, "pack://application:,,,/Images/3DPlayer.ico");
			ControlLibrary.Libs.CopyModuleIcon(SecretIcon, "pack://application:,,,/Images/secret2.ico");
        }
		bool chkCurrents = true;
		if (_3DPlayer.Properties.Settings.Default.SingleMode)
		{
			// Files and start time are joined by '>' for the check; on a false result the app
			// shuts down before theme, jump list or window are set up.
			if (!_currentApp.CheckCurrent(MxKey, argsNext + ">" + strTime, true))
			{
				Shutdown();
				return;
			}
		}
		else
		{       //通常使用
			// chkCurrents is also true in secret mode, so the jump list is cleared for secret
			// runs.
			chkCurrents = _currentApp.CheckCurrent(MxKey, "", false) || SecretMode;
		}

		//テーマカラー処理
		ColorTheme.DllHook(DarkMode, AutoMode);
		JumpAPI.CreateJumpList(AppID);
		if (chkCurrents)
		{
			JumpAPI.ClearJumpList(AppID);
		}
		// A missing or unparsable time falls back to zero.
		if (!string.IsNullOrEmpty(strTime) && TimeSpan.TryParse(strTime, out TimeSpan ts))
		{
			StartTime = ts;
		}
		else
		{
			StartTime = TimeSpan.Zero;
		}
		//Window起動時に先頭のファイル名を確保
		argName = argsNext;

		VideoLibrary.Thumbnail.SetFFmpegPath("");

		new MainWindow().Show();
	}

	protected override void OnExit(ExitEventArgs e)
	{
		_currentApp.Close();
		if (SecretMode)
		{
			// Secret runs clear the jump list again on exit.
			JumpAPI.ClearJumpList(AppID);
		}
		ColorTheme.DllFree();
		base.OnExit(e);
	}

	public static void MediaShortCut(string file, bool secret)
	{
		secret = secret || SecretMode;
		bool fileExists = File.Exists(file);
		// With secret on and auto off this gives "/sec ", so the arguments may carry stray spaces.
		string args = (secret ? "/sec" : "") + " " + (AutoMode ? "/auto" : "");
		string strPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
		Libs.ShortData sharr = new Libs.ShortData
		{
			linkFile = Path.Combine(strPath, _3DPlayer.Properties.Resources.AppName + (secret ? "(sec)" : "") + ".lnk"),
			description = secret ? "Secret Mode" : "Normal Mode",
			argment = (fileExists ? "\"" + file + "\"" : "") + " " + args,
			japan = (_3DPlayer.Properties.Resources.Culture.LCID == 1041),
			iconNo = secret ? 1 : 0
		};
		Libs.StoreData? sd = null;
		if (StoreApp)
		{
			// Store builds drop the quoted file from the arguments and pass it in StoreData.files
			// as a bracketed list instead.
			sharr.argment = args;
			sd = new Libs.StoreData
			{
				protocol = ArgsURL,
				moduleIcon = secret ? SecretIcon : ModuleIcon,
				files = fileExists ? "[\"" + file + "\"]" : ""
			};
		}

		if (fileExists)
		{
            // A shortcut for an existing file is named after that file, replacing the app-name
            // link.
            sharr.linkFile = Path.Combine(strPath, Path.GetFileNameWithoutExtension(file) + ".lnk");
        }
		Libs.CreateShortCut(sharr, sd);
	}

	public static void SendToFile(Window owner, bool secret, bool delete)
	{
		Libs.ShortData sharr = new Libs.ShortData
		{
			appName = _3DPlayer.Properties.Resources.AppName
		};
		// The secret link differs only by a trailing underscore.
		sharr.linkFile = secret ? _3DPlayer.Properties.Resources.AppName + "_.lnk" : _3DPlayer.Properties.Resources.AppName + ".lnk";
		sharr.batchFile = Path.Combine(WorkPath, secret ? "SecretMode.cmd" : "NormalMode.cmd");
		sharr.description = secret ? "Secret Mode" : "Normal Mode";
		sharr.argment = (secret ? "/sec" : "") + " " + (AutoMode ? "/auto" : "");
		sharr.japan = (_3DPlayer.Properties.Resources.Culture.LCID == 1041);
		sharr.iconNo = secret ? 1 : 0;

		Libs.StoreData? sd = null;
		if (StoreApp)
		{
			sd = new Libs.StoreData
			{
				protocol = ArgsURL,
				moduleIcon = secret ? SecretIcon : ModuleIcon,
				files = "[%1*%2*%3*%4*%5*%6]",
				cmd = "@rem"
			};
		}
		Libs.SendToFile(sharr, sd, delete, owner);
	}

	public static void AboutDlg(nint hwnd)
	{
		// The shared VerInfo object is refilled on each call before the dialog is shown.
		VerInfo.Title = _3DPlayer.Properties.Resources.AppName + " Version " + App.VerInfo.VersionStr;
		VerInfo.VectorUrl = StoreApp ? "https://blog.example/article/3DPlayer.html" : "https://downloads.example/soft/3DPlayer.html";
		VerInfo.Copyright = "Copyright 2013-2026.";
		VerInfo.IconImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/3DPlayer.ico"));
		VerInfo.DarkMode =  DarkMode;
        VerInfo.AutoMode = AutoMode;
		AboutDialog aboutDialog = new AboutDialog(VerInfo);
		aboutDialog.Show3(hwnd, null);
	}
}
