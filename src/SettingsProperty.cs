using System;
using System.Collections.Generic;
using System.Globalization;

namespace Robo {
    /// <summary>
    /// What defaults and overrides need of a setting without knowing its type.
    /// </summary>
    public interface ISettingsProperty {
        Boolean isDefault { get; }
        Object boxedValue { get; set; }
    }

    public class SettingsProperty<T> : ISettingsProperty {
        private T m_Value;
        private T m_DefaultValue;

        public event Action<T> OnValueChanged;

        /// <summary>
        /// Setting a different value stores it, then raises OnValueChanged.
        /// </summary>
        public T Value {
            get { return m_Value; }
            set {
                if (!EqualityComparer<T>.Default.Equals(m_Value, value)) {
                    m_Value = value;
                    OnValueChanged?.Invoke(value);
                }
            }
        }

        public void Notify() {
            OnValueChanged?.Invoke(m_Value);
        }

        /// <summary>
        /// Sets the default value, and the value to it.
        /// </summary>
        public void Reset(T inDefaultValue) {
            m_DefaultValue = inDefaultValue;
            Value = inDefaultValue;
        }

        public Boolean isDefault { get { return EqualityComparer<T>.Default.Equals(m_Value, m_DefaultValue); } }

        /// <summary>
        /// Numbers read back from a file may come as Double or Int64; they are converted to T.
        /// </summary>
        public Object boxedValue {
            get { return m_Value; }
            set {
                if (value is T typed)
                    Value = typed;
                else if (typeof(T).IsEnum)
                    Value = (T)Enum.ToObject(typeof(T), value);
                else
                    Value = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
        }
    }
}
