/*
 * ScriptableObject holding the current language, a list of string properties and per-language file
 * names. Setting m_CurrentLanguage passes through Localize, which only stores the value.
 */
using System;
using SimpleJSON;
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CLocalization : ScriptableObject
    {
        /// <summary>
        /// Serialized by position, so inserting a member shifts the languages saved in existing
        /// assets.
        /// </summary>
        public enum Language
        {
            English,
            Français,
            Italiano,
            Deutsch,
            Español,
        }

        [Serializable]
        public class LocalizationFile
        {
            public Language m_Language;
            public string m_Filename;
        }

        Language _currentLanguage;

        [AdvancedInspector.InspectAttribute()]
        public Language m_CurrentLanguage
        {
            get { return _currentLanguage; }
            set { Localize(value); }
        }

        public CPropertyString[] m_Properties;
        public LocalizationFile[] m_LocalizationFiles;

        void Localize(Language language)
        {
            _currentLanguage = language;
        }
    }
}
