using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace IxdaLio.DesktopHost.Modifiers
{
    /// <summary>
    /// Transparent Image Dictionary class: the preview images of a modifier by key.
    /// </summary>
    [Description("Transparent Image Dictionary class: the preview images of a modifier by key.")]
    public sealed class TransparentImageDictionary : DictionaryBase
    {
        #region Methods ----------

        /// <summary>
        /// Adds an image to the dictionary.
        /// </summary>
        [Description("Adds an image to the dictionary.")]
        public void Add(String key, Image image)
        {
            Dictionary.Add(key, image);
        }

        /// <summary>
        /// Determines if an image is in the dictionary.
        /// </summary>
        [Description("Determines if an image is in the dictionary.")]
        public bool Contains(String key)
        {
            return Dictionary.Contains(key);
        }
        #endregion Methods

        #region Properties -------
        /// <summary>
        /// The Image at a specified key.
        /// </summary>
        [Description("The Image at a specified key.")]
        public Image this[String key]
        {
            get
            {
                return Dictionary[key] as Image;
            }
        }
        #endregion Properties
    }
}
