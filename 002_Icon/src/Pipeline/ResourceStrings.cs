namespace Pipeline {
    /// <summary>
    /// Strongly typed accessor over the "Pipeline.ResourceStrings" resources embedded in this
    /// assembly; every text property does a fresh lookup each time it is read.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ResourceStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceStrings() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Built lazily on first use without a lock, so two threads may each create a
                // manager; the last assignment wins and both read the same embedded resources.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pipeline.ResourceStrings", typeof(ResourceStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // Setting this changes the text returned by every later read of the properties below,
            // for all threads, because the field is static.
            set {
                resourceCulture = value;
            }
        }
        /// <summary>
        /// Each property takes its own name as resource key and returns null when no
        /// resource of that name exists for the culture or its fallbacks.
        /// </summary>
        internal static string ResourceTextOne {
            get {
                return ResourceManager.GetString(nameof(ResourceTextOne), resourceCulture);
            }
        }
        internal static string ResourceTextTwo {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTwo), resourceCulture);
            }
        }
        internal static string ResourceTextThree {
            get {
                return ResourceManager.GetString(nameof(ResourceTextThree), resourceCulture);
            }
        }
        internal static string ResourceTextFour {
            get {
                return ResourceManager.GetString(nameof(ResourceTextFour), resourceCulture);
            }
        }
        internal static string ResourceTextFive {
            get {
                return ResourceManager.GetString(nameof(ResourceTextFive), resourceCulture);
            }
        }
        internal static string ResourceTextSix {
            get {
                return ResourceManager.GetString(nameof(ResourceTextSix), resourceCulture);
            }
        }
        internal static string ResourceTextSeven {
            get {
                return ResourceManager.GetString(nameof(ResourceTextSeven), resourceCulture);
            }
        }
        internal static string ResourceTextEight {
            get {
                return ResourceManager.GetString(nameof(ResourceTextEight), resourceCulture);
            }
        }
        internal static string ResourceTextNine {
            get {
                return ResourceManager.GetString(nameof(ResourceTextNine), resourceCulture);
            }
        }
        internal static string ResourceTextTen {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTen), resourceCulture);
            }
        }
        internal static string ResourceTextEleven {
            get {
                return ResourceManager.GetString(nameof(ResourceTextEleven), resourceCulture);
            }
        }
        internal static string ResourceTextTwelve {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTwelve), resourceCulture);
            }
        }
        internal static string ResourceTextThirteen {
            get {
                return ResourceManager.GetString(nameof(ResourceTextThirteen), resourceCulture);
            }
        }
        internal static string ResourceTextFourteen {
            get {
                return ResourceManager.GetString(nameof(ResourceTextFourteen), resourceCulture);
            }
        }
        internal static string ResourceTextFifteen {
            get {
                return ResourceManager.GetString(nameof(ResourceTextFifteen), resourceCulture);
            }
        }
        internal static string ResourceTextSixteen {
            get {
                return ResourceManager.GetString(nameof(ResourceTextSixteen), resourceCulture);
            }
        }
        internal static string ResourceTextSeventeen {
            get {
                return ResourceManager.GetString(nameof(ResourceTextSeventeen), resourceCulture);
            }
        }
        internal static string ResourceTextEighteen {
            get {
                return ResourceManager.GetString(nameof(ResourceTextEighteen), resourceCulture);
            }
        }
        internal static string ResourceTextNineteen {
            get {
                return ResourceManager.GetString(nameof(ResourceTextNineteen), resourceCulture);
            }
        }
        internal static string ResourceTextTwenty {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTwenty), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyOne {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTwentyOne), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyTwo {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTwentyTwo), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyThree {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTwentyThree), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyFour {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTwentyFour), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyFive {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTwentyFive), resourceCulture);
            }
        }
        internal static string ResourceTextTwentySix {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTwentySix), resourceCulture);
            }
        }
        internal static string ResourceTextTwentySeven {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTwentySeven), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyEight {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTwentyEight), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyNine {
            get {
                return ResourceManager.GetString(nameof(ResourceTextTwentyNine), resourceCulture);
            }
        }
        internal static string ResourceTextThirty {
            get {
                return ResourceManager.GetString(nameof(ResourceTextThirty), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyOne {
            get {
                return ResourceManager.GetString(nameof(ResourceTextThirtyOne), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyTwo {
            get {
                return ResourceManager.GetString(nameof(ResourceTextThirtyTwo), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyThree {
            get {
                return ResourceManager.GetString(nameof(ResourceTextThirtyThree), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyFour {
            get {
                return ResourceManager.GetString(nameof(ResourceTextThirtyFour), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyFive {
            get {
                return ResourceManager.GetString(nameof(ResourceTextThirtyFive), resourceCulture);
            }
        }
        internal static string ResourceTextThirtySix {
            get {
                return ResourceManager.GetString(nameof(ResourceTextThirtySix), resourceCulture);
            }
        }
        internal static string ResourceTextThirtySeven {
            get {
                return ResourceManager.GetString(nameof(ResourceTextThirtySeven), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyEight {
            get {
                return ResourceManager.GetString(nameof(ResourceTextThirtyEight), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyNine {
            get {
                return ResourceManager.GetString(nameof(ResourceTextThirtyNine), resourceCulture);
            }
        }
    }
}
