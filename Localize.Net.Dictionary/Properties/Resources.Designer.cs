//------------------------------------------------------------------------------
// <summary>
//     Strongly typed access to the strings of Resources.resx, laid out as the resource designer
//     lays it out: one read-only property a string.
// </summary>
//------------------------------------------------------------------------------

namespace Localize.Net.Dictionary.Properties {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Localize.Net.Dictionary.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CSV file.
        /// </summary>
        internal static string ExpImpCsv {
            get {
                return ResourceManager.GetString("ExpImpCsv", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CSV files (*.csv)|*.csv|All files (*.*)|*.*.
        /// </summary>
        internal static string ExpImpCsvFilter {
            get {
                return ResourceManager.GetString("ExpImpCsvFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Old-format dictionary.
        /// </summary>
        internal static string ExpImpLLNet1 {
            get {
                return ResourceManager.GetString("ExpImpLLNet1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dictionary files (*{0}.dictionary)|*{0}.dictionary|All files (*.*)|*.*.
        /// </summary>
        internal static string ExpImpLLNet1Filter {
            get {
                return ResourceManager.GetString("ExpImpLLNet1Filter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Question.
        /// </summary>
        internal static string Question {
            get {
                return ResourceManager.GetString("Question", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The file already exists. Overwrite it?.
        /// </summary>
        internal static string Rewrite {
            get {
                return ResourceManager.GetString("Rewrite", resourceCulture);
            }
        }
    }
}
