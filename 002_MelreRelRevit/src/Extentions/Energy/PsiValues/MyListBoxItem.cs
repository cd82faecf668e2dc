/*
 * A key/display pair for list controls. ToString shows Value, and Equals compares only Key.
 */
using System;

namespace MelreRel.Revit.Extentions.Energy.PsiValues
{
    [Serializable]
    public class MyListBoxItem
    {
        public object Key
        {
            get => m_key;
            set => m_key = value;
        }
        /// <summary>
        /// A null assignment is ignored and the previous text is kept, so Value is never null.
        /// Before any real assignment it holds the constructor's default.
        /// </summary>
        public string Value
        {
            get => m_value;
            set
            {
                if (value == null)
                    return;
                m_value = value;
            }
        }

        #region Private attribute
        private object m_key;
        private string m_value;
        #endregion

        #region Other's
        public MyListBoxItem()
        {
            this.m_key = "Key object";
            this.m_value = "Display value string";
        }

        public MyListBoxItem(object key, string value)
            : this()
        {
            this.Key = key;
            this.Value = value;
        }

        public override string ToString()
        {
            return this.Value;
        }

        /// <summary>
        /// Keys of the same runtime type are compared with Key.Equals. Keys of different types are
        /// never equal. Two null keys are equal, while one null key is not. A null argument returns
        /// false for any instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return this == null;

            if (obj is DBNull)
                return false;

            if (obj is MyListBoxItem)
            {
                var item = (MyListBoxItem)obj;

                if (item.Key != null & this.Key != null)
                {
                    if (item.Key.GetType() == this.Key.GetType())
                        return item.Key.Equals(this.Key);
                }
                else
                {
                    return item.Key == null & this.Key == null;
                }
            }

            return false;
        }
        #endregion
    }
}
