/*
 * Gives typed static access to strings in the embedded resource set named
 * Pipeline.ResourceStrings. Each ResourceText property gets a resource name from a DeviceInfo
 * method. It looks that name up through one shared, lazily created ResourceManager, using the
 * culture held in Culture. Only the manager is cached, so each read repeats both the name call and
 * the lookup.
 */
namespace Pipeline {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ResourceStrings {
        /// <summary>
        /// Created on the first read of ResourceManager and reused afterwards by every property.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Null until Culture is set. When the culture is null, GetString uses the current thread's
        /// UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        /// <summary>
        /// All members are static and use no instance state.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceStrings() {
        }
        /// <summary>
        /// EditorBrowsable Advanced hides this member from default completion lists in editors that
        /// honor the attribute.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The first access builds the manager. The manager only records the base name and
                // the assembly, and resources are loaded when GetString first needs them.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the name of the embedded resource in this assembly,
                    // or GetString throws MissingManifestResourceException.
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
            // Setting a culture changes every later lookup by all the ResourceText properties,
            // since they all pass this same field.
            set {
                resourceCulture = value;
            }
        }
        internal static string ResourceTextOne {
            get {
                // The name passed to GetString is whatever DeviceInfo.q() returns on this call. A
                // name with no entry yields null, and a null name makes GetString throw
                // ArgumentNullException.
                return ResourceManager.GetString(global::DeviceInfo.q(), resourceCulture);
            }
        }
        internal static string ResourceTextTwo {
            get {
                // Each getter calls its name method on every read, so the entry returned follows
                // whatever that method returns at the time.
                return ResourceManager.GetString(global::DeviceInfo.R(), resourceCulture);
            }
        }
        internal static string ResourceTextThree {
            get {
                return ResourceManager.GetString(global::DeviceInfo.r(), resourceCulture);
            }
        }
        internal static string ResourceTextFour {
            get {
                return ResourceManager.GetString(global::DeviceInfo.S(), resourceCulture);
            }
        }
        internal static string ResourceTextFive {
            get {
                return ResourceManager.GetString(global::DeviceInfo.s(), resourceCulture);
            }
        }
        internal static string ResourceTextSix {
            get {
                return ResourceManager.GetString(global::DeviceInfo.T(), resourceCulture);
            }
        }
        internal static string ResourceTextSeven {
            get {
                return ResourceManager.GetString(global::DeviceInfo.t(), resourceCulture);
            }
        }
        internal static string ResourceTextEight {
            get {
                return ResourceManager.GetString(global::DeviceInfo.U(), resourceCulture);
            }
        }
        internal static string ResourceTextNine {
            get {
                return ResourceManager.GetString(global::DeviceInfo.u(), resourceCulture);
            }
        }
        internal static string ResourceTextTen {
            get {
                return ResourceManager.GetString(global::DeviceInfo.V(), resourceCulture);
            }
        }
        internal static string ResourceTextEleven {
            get {
                return ResourceManager.GetString(global::DeviceInfo.v(), resourceCulture);
            }
        }
        internal static string ResourceTextTwelve {
            get {
                // The name comes from A(), which sits between v() and W() in the otherwise
                // alternating upper- and lower-case sequence.
                return ResourceManager.GetString(global::DeviceInfo.A(), resourceCulture);
            }
        }
        internal static string ResourceTextThirteen {
            get {
                return ResourceManager.GetString(global::DeviceInfo.W(), resourceCulture);
            }
        }
        internal static string ResourceTextFourteen {
            get {
                return ResourceManager.GetString(global::DeviceInfo.w(), resourceCulture);
            }
        }
        internal static string ResourceTextFifteen {
            get {
                return ResourceManager.GetString(global::DeviceInfo.X(), resourceCulture);
            }
        }
        internal static string ResourceTextSixteen {
            get {
                return ResourceManager.GetString(global::DeviceInfo.x(), resourceCulture);
            }
        }
        internal static string ResourceTextSeventeen {
            get {
                return ResourceManager.GetString(global::DeviceInfo.Y(), resourceCulture);
            }
        }
        internal static string ResourceTextEighteen {
            get {
                return ResourceManager.GetString(global::DeviceInfo.y(), resourceCulture);
            }
        }
        internal static string ResourceTextNineteen {
            get {
                return ResourceManager.GetString(global::DeviceInfo.Z(), resourceCulture);
            }
        }
        internal static string ResourceTextTwenty {
            get {
                return ResourceManager.GetString(global::DeviceInfo.z(), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyOne {
            get {
                // From here on, the names come from two-letter methods aA through aJ, still
                // alternating upper- and lower-case second letters.
                return ResourceManager.GetString(global::DeviceInfo.aA(), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyTwo {
            get {
                return ResourceManager.GetString(global::DeviceInfo.aa(), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyThree {
            get {
                return ResourceManager.GetString(global::DeviceInfo.aB(), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyFour {
            get {
                return ResourceManager.GetString(global::DeviceInfo.ab(), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyFive {
            get {
                return ResourceManager.GetString(global::DeviceInfo.aC(), resourceCulture);
            }
        }
        internal static string ResourceTextTwentySix {
            get {
                return ResourceManager.GetString(global::DeviceInfo.ac(), resourceCulture);
            }
        }
        internal static string ResourceTextTwentySeven {
            get {
                return ResourceManager.GetString(global::DeviceInfo.aD(), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyEight {
            get {
                return ResourceManager.GetString(global::DeviceInfo.ad(), resourceCulture);
            }
        }
        internal static string ResourceTextTwentyNine {
            get {
                return ResourceManager.GetString(global::DeviceInfo.aE(), resourceCulture);
            }
        }
        internal static string ResourceTextThirty {
            get {
                return ResourceManager.GetString(global::DeviceInfo.ae(), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyOne {
            get {
                return ResourceManager.GetString(global::DeviceInfo.aF(), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyTwo {
            get {
                return ResourceManager.GetString(global::DeviceInfo.af(), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyThree {
            get {
                return ResourceManager.GetString(global::DeviceInfo.aG(), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyFour {
            get {
                return ResourceManager.GetString(global::DeviceInfo.ag(), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyFive {
            get {
                return ResourceManager.GetString(global::DeviceInfo.aH(), resourceCulture);
            }
        }
        internal static string ResourceTextThirtySix {
            get {
                return ResourceManager.GetString(global::DeviceInfo.ah(), resourceCulture);
            }
        }
        internal static string ResourceTextThirtySeven {
            get {
                return ResourceManager.GetString(global::DeviceInfo.aI(), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyEight {
            get {
                return ResourceManager.GetString(global::DeviceInfo.ai(), resourceCulture);
            }
        }
        internal static string ResourceTextThirtyNine {
            get {
                // aJ() is the last name method called in this class.
                return ResourceManager.GetString(global::DeviceInfo.aJ(), resourceCulture);
            }
        }
    }
}
