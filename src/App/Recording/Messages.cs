namespace App.Recording
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    internal class Messages
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Messages()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("App.Recording.Messages", typeof(Messages).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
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

        internal static string GetTextOne()
        {
            return ResourceManager.GetString(Resources2.StringTable.GetText33(), resourceCulture);
        }

        internal static string GetTextTwo()
        {
            return ResourceManager.GetString(Resources2.StringTable.GetText34(), resourceCulture);
        }

        internal static string GetTextThree()
        {
            return ResourceManager.GetString(Resources2.StringTable.GetText35(), resourceCulture);
        }

        internal static string GetTextFour()
        {
            return ResourceManager.GetString(Resources2.StringTable.GetText36(), resourceCulture);
        }

        internal static string GetTextFive()
        {
            return ResourceManager.GetString(Resources2.StringTable.GetText37(), resourceCulture);
        }

        internal static string GetTextSix()
        {
            return ResourceManager.GetString(Resources2.StringTable.GetText38(), resourceCulture);
        }
    }
}
