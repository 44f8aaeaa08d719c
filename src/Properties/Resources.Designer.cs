namespace _3DPlayer.Properties {
    /// <summary>
    ///   指定された型指定リソースを検索するなどのための、厳密に型指定されたリソース クラス
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager のインスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("_3DPlayer.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   &lt;AppName&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string AppName {
            get {
                return ResourceManager.GetString("AppName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;E_Play&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string E_Play {
            get {
                return ResourceManager.GetString("E_Play", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;M_Del&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Del {
            get {
                return ResourceManager.GetString("M_Del", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;M_Media&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Media {
            get {
                return ResourceManager.GetString("M_Media", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;M_Play&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Play {
            get {
                return ResourceManager.GetString("M_Play", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;M_Sendto&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string M_Sendto {
            get {
                return ResourceManager.GetString("M_Sendto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;M_SendtoDel&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string M_SendtoDel {
            get {
                return ResourceManager.GetString("M_SendtoDel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;M_SetMulti&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string M_SetMulti {
            get {
                return ResourceManager.GetString("M_SetMulti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;M_SetSingle&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string M_SetSingle {
            get {
                return ResourceManager.GetString("M_SetSingle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Close&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Close {
            get {
                return ResourceManager.GetString("T_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Ctrl&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Ctrl {
            get {
                return ResourceManager.GetString("T_Ctrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Loop&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Loop {
            get {
                return ResourceManager.GetString("T_Loop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Move&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Move {
            get {
                return ResourceManager.GetString("T_Move", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Mute&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Mute {
            get {
                return ResourceManager.GetString("T_Mute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Open&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Open {
            get {
                return ResourceManager.GetString("T_Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Play&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Play {
            get {
                return ResourceManager.GetString("T_Play", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Playrate&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Playrate {
            get {
                return ResourceManager.GetString("T_Playrate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Position&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Position {
            get {
                return ResourceManager.GetString("T_Position", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Puse&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Puse {
            get {
                return ResourceManager.GetString("T_Puse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Scen&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Scen {
            get {
                return ResourceManager.GetString("T_Scen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Speed&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Speed {
            get {
                return ResourceManager.GetString("T_Speed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Time&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Time {
            get {
                return ResourceManager.GetString("T_Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Unmute&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Unmute {
            get {
                return ResourceManager.GetString("T_Unmute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;T_Volum&gt; に類似したローカライズされた文字列を検索します。
        /// </summary>
        public static string T_Volum {
            get {
                return ResourceManager.GetString("T_Volum", resourceCulture);
            }
        }
    }
}
