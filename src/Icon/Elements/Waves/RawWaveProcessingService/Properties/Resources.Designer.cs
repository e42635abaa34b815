using App.Strings;


namespace Icon.Elements.Waves.RawWaveProcessingService.Properties
{
    using System.Reflection;
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager Manager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Icon.Elements.Waves.RawWaveProcessingService.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string AppTitle()
        {
            return Manager.GetString(StringTable.GetString37(), resourceCulture);
        }

        public static string AppTitleSuffix()
        {
            return Manager.GetString(StringTable.GetString38(), resourceCulture);
        }

        public static string GetLabel()
        {
            return Manager.GetString(StringTable.GetString39(), resourceCulture);
        }

        public static byte[] AppIcon()
        {
            return ((byte[])(Manager.GetObject(StringTable.GetString40(), resourceCulture)));
        }

        public static string GetTitle()
        {
            return Manager.GetString(StringTable.GetString41(), resourceCulture);
        }

        public static string GetDetail()
        {
            return Manager.GetString(StringTable.GetString42(), resourceCulture);
        }

        public static string ServiceNameBase()
        {
            return Manager.GetString(StringTable.GetString43(), resourceCulture);
        }

        public static string ServiceShownName()
        {
            return Manager.GetString(StringTable.GetString44(), resourceCulture);
        }

        public static byte[] SplashImage()
        {
            return ((byte[])(Manager.GetObject(StringTable.GetString45(), resourceCulture)));
        }
    }
}
