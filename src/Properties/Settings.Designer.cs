namespace _3DPlayer.Properties
{
    internal sealed class Settings : ControlLibrary.ViewModelBase
    {
        private const int MRUCount = 20;

        private static Settings defaultInstance = new Settings();

        public Settings()
        {
        }

        public static Settings Default => defaultInstance;
        
        private string FileName
        {
            get
            {
                if ( App.SecretMode ) return "Secret.xml";
                else                  return "Setting.xml";
            }
        }

        public ControlLibrary.MovieList MovieList { get; private set; } = new ControlLibrary.MovieList();

        public ControlLibrary.MruManage MRUManage { get; private set; } = new ControlLibrary.MruManage(true);

        public string MainWindow { get; set; } = string.Empty;

        public string MediaPath { get; set; } = string.Empty;

        public double Zoom { get; set; } = 1.0d;

        public double Playrate { get; set; } = 1.0d;

        public double Volume 
        {
            get => _volume; 
            set => SetProperty(ref _volume, value );
        }

        public bool VolumeMute { get; set; }

        public bool Repeat
        {
            get => _repeat; 
            set => SetProperty(ref _repeat, value ); 
        }
        
        public bool Speed { get; set; } = true;

        public bool Position { get; set; } = true;

        public bool SingleMode { get; set; } = true;

        private System.Version Version = new System.Version();

        private double _volume = 50;

        private bool _repeat;

        public void SaveSetting()
        {
            System.Xml.XmlWriterSettings xSettings = new System.Xml.XmlWriterSettings();
            xSettings.Indent = true;
            xSettings.IndentChars = "    ";
            string filePath = System.IO.Path.Combine(App.WorkPath, FileName);

            try
            {
                using (System.Xml.XmlWriter xWriter = System.Xml.XmlWriter.Create(filePath, xSettings))
                {
                    xWriter.WriteStartElement( "Settings" );
                    xWriter.WriteElementString( "Version", $"{App.VerInfo.Version}" );
                    xWriter.WriteElementString( "MainWindow", this.MainWindow );
                    xWriter.WriteElementString( "MediaPath", MediaPath );
                    xWriter.WriteElementString( "Zoom", $"{Zoom:F2}" );
                    xWriter.WriteElementString( "Playrate", $"{Playrate:F2}" );
                    xWriter.WriteElementString( "Volume", $"{Volume / 100.0f:F2}" );
                    xWriter.WriteElementString( "VolumeMute", $"{VolumeMute}" );
                    xWriter.WriteElementString( "Repeat", $"{Repeat}" );
                    xWriter.WriteElementString( "Speed", $"{Speed}" );
                    xWriter.WriteElementString( "Position", $"{Position}"  );
                    xWriter.WriteElementString( "SingleMode", $"{SingleMode}" );
                    MovieList.Save(xWriter, MRUManage.MRUList, MRUCount);
                    xWriter.WriteEndElement();
                }
            }
            catch ( System.Exception ex ) { System.Windows.MessageBox.Show( ex.Message, Resources.AppName ); }
        }

        public void LoadSetting()
        {
            MRUManage.Initialize(App.WorkPath, MRUCount, true,new string[] { ".wma", ".wav" });
            string filePath = System.IO.Path.Combine(App.WorkPath, FileName);
            try
            {
                using (System.Xml.XmlReader xr = System.Xml.XmlReader.Create(filePath))
                {
                    while (xr.Read())
                    {
                        if (xr.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            GetSettings(xr);
                        }
                    }
                }
            }
            catch { return; }
            MRUManage.Create(MovieList.MRUList);

            if( Version < new System.Version(3, 3) )
            {
                Volume /= 1000;
                Zoom   /= 1000;
            }
            if ( Version < new System.Version(3, 8) )
            {
                App.SendToFile(null, false, false);
                App.SendToFile(null, true, false);
            }
        }

        private void GetSettings(System.Xml.XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "Settings")
                {
                    break;
                }
                else if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case nameof(Version):
                            Version = ControlLibrary.Libs.CheckValue(reader.ReadString(),Version);
                            break;
                        case nameof(MainWindow):
                            this.MainWindow = ControlLibrary.Libs.CheckValue(reader.ReadString(), this.MainWindow);
                            break;
                        case "WindowPlacement":
                            this.MainWindow = ControlLibrary.Libs.CheckValue(reader.ReadString(), this.MainWindow);
                            break;
                        case nameof(MediaPath):
                            MediaPath = ControlLibrary.Libs.CheckValue(reader.ReadString(), MediaPath);
                            break;
                        case nameof(Zoom):
                            Zoom = ControlLibrary.Libs.CheckValue(reader.ReadString(), Zoom);
                            break;
                        case nameof(Playrate):
                            Playrate = ControlLibrary.Libs.CheckValue(reader.ReadString(), Playrate);
                            break;
                        case nameof(Volume):
                            Volume = ControlLibrary.Libs.CheckValue(reader.ReadString(), 0.5 )*100;
                            break;
                        case nameof(VolumeMute):
                            VolumeMute = ControlLibrary.Libs.CheckValue(reader.ReadString(), VolumeMute);
                            break;
                        case nameof(Repeat):
                            Repeat = ControlLibrary.Libs.CheckValue(reader.ReadString(), Repeat);
                            break;
                        case nameof(Speed):
                            Speed = ControlLibrary.Libs.CheckValue(reader.ReadString(), Speed);
                            break;
                        case nameof(Position):
                            Position = ControlLibrary.Libs.CheckValue(reader.ReadString(), Position);
                            break;
                        case nameof(SingleMode):
                            SingleMode = ControlLibrary.Libs.CheckValue(reader.ReadString(), SingleMode);
                            break;
                        case "PlayList":
                            MovieList.PlayData(reader);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
