using System;
using System.Windows.Markup;

namespace MelreRel.Wpf.Controls.Converters
{
    /// <summary>
    /// Resolves a SharedResources entry once, at XAML load. Later changes to the resource do not
    /// reach the target.
    /// </summary>
    public class ResourceProviderExtension : MarkupExtension
    {
        /// <summary>
        /// Ключ ресурса
        /// </summary>
        public string ResourceKey { get; set; }

        /// <summary>
        /// Конструктор. 
        /// </summary>
        public ResourceProviderExtension() { }

        /// <summary>
        /// Перегруженный конструктор. Получает ключ ресурса
        /// </summary>
        /// <param name="resourceKey"></param>
        public ResourceProviderExtension(string resourceKey)
        {
            ResourceKey = resourceKey;
        }
        
        /// <summary>
        /// Возвращает объект ресурса по его ключу
        /// </summary>
        /// <returns>Объект ресурса</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // An empty key fails during markup parsing instead of becoming a silent lookup miss.
            if (string.IsNullOrEmpty(ResourceKey)) throw new ArgumentNullException("ResourceKey");

            return SharedResources.GetResource(ResourceKey);
        }
    }
}
