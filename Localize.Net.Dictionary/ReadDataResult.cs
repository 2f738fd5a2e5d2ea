/*
 * Holds one dictionary entry: an original string, its language, its translation and two flags.
 * Values are set only by a constructor and read through get-only properties, so the object never
 * changes after construction.
 */
using System;
using System.Collections.Generic;

namespace Localize.Net.Dictionary {
    public class ReadDataResult {
        private String origString;
        private String origLang;
        private String translString;
        private Boolean lockTranslation;
        private Boolean defaultTranslation;

        /// <summary>
        /// A blank result has empty strings rather than nulls, and counts as unlocked and default.
        /// </summary>
        public ReadDataResult() {
            origString = "";
            origLang = "";
            translString = "";
            lockTranslation = false;
            defaultTranslation = true;
        }
        
        public ReadDataResult(string origString, string origLang, string translString) {
            this.origString = origString;
            this.origLang = origLang;
            this.translString = translString;
            lockTranslation = false;
            defaultTranslation = true;
        }

        /// <summary>
        /// Chains to the three-string constructor, which sets the flags to false and true. The two
        /// assignments below then overwrite them with the caller's values.
        /// </summary>
        public ReadDataResult(string origString, string origLang, string translString, Boolean lockTranslation, Boolean defaultTranslation) : this(origString, origLang, translString) {
            this.lockTranslation = lockTranslation;
            this.defaultTranslation = defaultTranslation;
        }

        public string OrigString { get { return origString; } }
        public string OrigLang { get { return origLang; } }
        public string TranslString { get { return translString; } }
        /// <summary>
        /// Unless the five-argument constructor was used, Lock reads false and Default reads true.
        /// </summary>
        public Boolean Lock { get { return lockTranslation; } }
        public Boolean Default { get { return defaultTranslation; } }
    }
}
