/*
 * XAML markup extension that produces localized text. It looks up Key via Localization.GetString,
 * falling back to DefaultValue when one is set, appends Postfix and can upper-case the result. It
 * also declares the ProductBrand enum.
 */
using System;
using System.Windows.Markup;
using Ac.Mui;

namespace MelreRel.Wpf.Controls.Converters
{
    public class TranslateExtension : MarkupExtension
    {
        private string _key;
        private string _defaultValue;
        /// <summary>
        /// Empty by default, so an unset Postfix appends nothing.
        /// </summary>
        private string _postfix = "";
        
        
        [ConstructorArgument("defaultValue")]
        public string DefaultValue
        {
            get => _defaultValue;
            set => _defaultValue = value;
        }
        
        public TranslateExtension()
        {
        }

        public TranslateExtension(string key, string defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
        }
        
        [ConstructorArgument("key")]
        public string Key
        {
            get => _key;
            set => _key = value;
        }
        
        [ConstructorArgument("postfix")]
        public string Postfix
        {
            get => _postfix;
            set => _postfix = value;
        }
        
        public bool ToUpper { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null DefaultValue selects the single-argument lookup, but an empty string still
            // takes the two-argument overload.
            var result = _defaultValue != null 
                ? $"{Localization.GetString(_key, _defaultValue)}{_postfix}" 
                : $"{Localization.GetString(_key)}{_postfix}";
            // ToUpper() follows current-culture casing rules; for example "Save" with postfix ":"
            // becomes "SAVE:".
            return ToUpper ? result.ToUpper() : result;
        }
    }

    /// <summary>
    /// None is the first member and therefore the default value.
    /// </summary>
    public enum ProductBrand
    {
        None,
        ModelingAndDesign,
        DraftingAndDocumentation,
        DesignDataAndExchange,
        Platforms
    }
}
