/*
 * Keeps option values keyed by T in a local dictionary and mirrors each one that SwitchOption maps
 * to a PlOptionIdx other than None into an attached ICNSPLSettings. While settings are attached,
 * mapped options are read from them; unmapped options, or any option with nothing attached, come
 * from the dictionary. Attaching settings replays every mapped value stored so far into them.
 */
using System;
using System.Collections.Generic;

namespace Quest.Compare.Schema.Common.Pl
{
    using PlInterfaces;

    [Serializable]
    public abstract class ExternalPlSettingsBase<T>
    {
        protected ICNSPLSettings m_icnsPlSettings;

        protected Dictionary<T, object> m_dictSettings = new Dictionary<T, object>();
        
        /// <summary>
        /// Maps a key to its option index, or to None when the key lives only locally. It is called
        /// repeatedly for the same key.
        /// </summary>
        abstract protected Quest.Compare.Schema.Common.PlInterfaces.PlOptionIdx SwitchOption(T indOption);

        public ICNSPLSettings BasePlSettings
        {
            get
            {
                return m_icnsPlSettings;
            }
            set
            {
                m_icnsPlSettings = value;
                SetBaseOptions();
            }
        }

        public void SetOption(T indOption, object oValue)
        {         
            m_dictSettings[indOption] = oValue;            
            
            if( SwitchOption(indOption) != PlOptionIdx.None &&
                m_icnsPlSettings != null ) 
            {
                m_icnsPlSettings.SetOption(SwitchOption(indOption),oValue);
            }
        }    
    
        public object GetOption(T indOption)
        {
            object oValue;
            
            if( m_icnsPlSettings != null &&
                SwitchOption(indOption) != PlOptionIdx.None )
            {
                oValue = m_icnsPlSettings.GetOption(SwitchOption(indOption));
            }
            else
            {
                // Throws KeyNotFoundException for an option never set through this object.
                oValue = m_dictSettings[indOption];
            }
            
            return oValue;
        }
    
        protected void SetBaseOptions()
        {
            if( m_icnsPlSettings == null )
            {
                return;
            }
            foreach( T key in m_dictSettings.Keys )
            {
                // Keys that map to None are skipped, as in SetOption.
                if( SwitchOption(key) != PlOptionIdx.None )
                {
                    m_icnsPlSettings.SetOption(SwitchOption(key),m_dictSettings[key]);
                }
            }
        }

    }
}
