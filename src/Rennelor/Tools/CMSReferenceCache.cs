/*
 * Holds members of parsed objects that name other CMS entries, so they can be filled once the
 * target dictionaries exist. Parse queues a CMSCachedReference or CMSCachedReferenceArray under
 * the referenced type, and CrossReference later passes that type's dictionary to SetFromDict,
 * which writes the entry into the parent object by reflection.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using Rennelor.Tools;

namespace Rennelor.Tools
{
    public class CMSCachedReference
    {
        private object m_parent;
        private MemberInfo m_field;
        private string m_key;

        public CMSCachedReference() { }

        public CMSCachedReference( object parent, MemberInfo field, string key)
        {
            m_parent = parent;
            m_field = field;
            m_key = key;
        }

        /// <summary>
        /// A key absent from dict leaves the member unchanged; a member that is neither field nor
        /// property is ignored.
        /// </summary>
        public virtual void SetFromDict<T>(Dictionary<string, T> dict) where T : CMSDataGroup
        {
            if (!dict.ContainsKey(m_key))
                return;

            if(m_field is FieldInfo)
                (m_field as FieldInfo).SetValue(m_parent, dict[m_key]);
            else if( m_field is PropertyInfo)
                (m_field as PropertyInfo).SetValue(m_parent, dict[m_key], null);
        }
    }

    public class CMSCachedReferenceArray : CMSCachedReference
    {
        private object m_parent;
        private MemberInfo m_field;
        private List<string> m_keys;

        public CMSCachedReferenceArray(object parent, MemberInfo field, List<string> keys)
        {
            m_parent = parent;
            m_field = field;
            m_keys = keys;
        }

        /// <summary>
        /// Found entries pack at the front and the tail stays null, e.g. keys a, b, c with b absent
        /// give [A, C, null]; the array is written even if no key matches.
        /// </summary>
        public override void SetFromDict<T>(Dictionary<string, T> dict)
        {
            T[] arr = new T[m_keys.Count];
            int i = 0;
            foreach (string key in m_keys)
            {
                if (!dict.ContainsKey(key))
                    continue;

                arr[i++] = dict[key];
            }

            if (m_field is FieldInfo)
                (m_field as FieldInfo).SetValue(m_parent, arr);
            else if (m_field is PropertyInfo)
                (m_field as PropertyInfo).SetValue(m_parent, arr, null);
        }
    }

    public class CMSReferenceCache : Dictionary<Type, List<CMSCachedReference>>
    {
        public Dictionary<string, Dictionary<string, string> > StringDictionaries;

        public CMSReferenceCache()
        {
            StringDictionaries = new Dictionary<string, Dictionary<string, string> >();
        }
    }
}
