/*
 * Fills CMS data objects from loosely typed data, nested Dictionary<string, object> and
 * List<object> holding strings, booleans, longs and doubles, by reflecting over public members and
 * their attributes. ParseDictionaries builds a container's dictionary fields from row lists via
 * ParseListToDictionary, which runs Parse per row; Parse converts each member, recursing through
 * ParseByType into arrays and nested collections. Members naming other entries by "group.id" text
 * are only queued in the shared CMSReferenceCache and get their values when CrossReference or
 * CrossReferenceAll runs after every target dictionary exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

namespace Rennelor.Tools
{
    public static class Parsing
    {
        /// <summary>
        /// Resolves each reference queued under typeof(T) against dict, whose keys must be the id
        /// parts of the reference strings, then removes T's queue, so a repeat call returns at
        /// once. A null dict, or an empty one while references wait, logs an error and returns with
        /// the queue kept, leaving those members at their constructor values.
        /// </summary>
        public static void CrossReference<T>(Dictionary<string, T> dict, CMSReferenceCache referenceCache) where T : CMSDataGroup
        {
            if (!referenceCache.ContainsKey(typeof(T)))
                return;

            List < CMSCachedReference > refs = referenceCache[typeof(T)];

            if (dict == null)
            {
                Debug.LogError("dictionary for type " + typeof(T).Name + " is null" );
                return;
            }

            if (dict.Count == 0 && refs.Count > 0 )
            {
                Debug.LogError("dictionary for type " + typeof(T).Name + " is empty" );
                return;
            }

            foreach (CMSCachedReference cRef in refs)
                cRef.SetFromDict<T>(dict);

            referenceCache.Remove(typeof(T));
        }

        /// <summary>
        /// Calls CrossReference for each public field of obj that is a Dictionary&lt;,&gt;, or
        /// whose direct base type is one, and whose value type carries CMSKey, with that value type
        /// as T. Run it after ParseDictionaries has filled the fields; a null field is skipped only
        /// for an optional CMSKey.
        /// </summary>
        public static void CrossReferenceAll(object obj, CMSReferenceCache referenceCache)
        {
            List<FieldInfo> fields = new List<FieldInfo>();

            fields.AddRange(obj.GetType().GetFields());

            foreach(FieldInfo field in fields)
            {
                Type fieldType = field.FieldType;

                object[] attribs;

                if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                    attribs = fieldType.GetGenericArguments()[1].GetCustomAttributes(true);
                else if (fieldType.BaseType.IsGenericType && fieldType.BaseType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                    attribs = fieldType.BaseType.GetGenericArguments()[1].GetCustomAttributes(true);         
                else
                    continue;

                foreach(Attribute attrib in attribs)
                {
                    CMSKey key = attrib as CMSKey;
                    if(key != null)
                    {
                        Type dictType = field.FieldType;
                        if (!dictType.IsGenericType)
                            dictType = dictType.BaseType;

                        object dict = field.GetValue(obj);

                        if (dict == null && key.Optional)
                            continue;

                        MethodInfo crossRefGeneric = typeof(Parsing).GetMethod("CrossReference");
                        // CrossReference is closed over the dictionary's value type at run time;
                        // the key type must be string for Invoke to accept the dictionary.
                        MethodInfo crossRefSpecific = crossRefGeneric.MakeGenericMethod(new Type[] { dictType.GetGenericArguments()[1] } );
                        crossRefSpecific.Invoke(null, new object[] { dict, referenceCache } );
                    }
                }
            }
        }

        /// <summary>
        /// Fills each public field tagged CMSStringDictionary with a string-to-string map from
        /// data[Group] and registers the map in referenceCache.StringDictionaries, where Parse
        /// resolves CMSStringGroupReference members. The group may be an object of key to string,
        /// or a list of rows keyed by their "id" entry.
        /// </summary>
        public static void ParseStringDictionaries(object obj, Dictionary<string, object> data, CMSReferenceCache referenceCache)
        {
            List<FieldInfo> fields = new List<FieldInfo>();

            fields.AddRange(obj.GetType().GetFields());

            foreach (FieldInfo field in fields)
            {
                object[] attribs = field.GetCustomAttributes(true);

                foreach (Attribute attrib in attribs)
                {
                    CMSStringDictionary dictAttrib = attrib as CMSStringDictionary;
                    if (dictAttrib != null)
                    {
                        // The field gets an empty map even when data lacks the group, so it is not
                        // left null.
                        var fieldDict = new Dictionary<string, string>();
                        field.SetValue(obj, fieldDict);

                        string name = dictAttrib.Group;
                        if (!data.ContainsKey(name))
                            continue;

                        // Add throws ArgumentException if a second field names the same group.
                        referenceCache.StringDictionaries.Add( dictAttrib.Group, fieldDict );
                        
                        if (data[name] is Dictionary<string, object> )
                        {
                            Dictionary<string, object> groupDict = (Dictionary<string, object>)data[name];
                            foreach (KeyValuePair<string, object> kvp in groupDict)
                                fieldDict.Add(kvp.Key, (string)kvp.Value);
                        }
                        else
                        {
                            List<object> groupList = (List<object>)data[name];
                            foreach (var item in groupList)
                            {
                                string keyVal = null;
                                string stringValue = null;

                                // Any entry other than "id" becomes the value, the last enumerated
                                // one if there are several; e.g. {"id": "a", "text": "Hi"} maps a
                                // to Hi.
                                foreach (var kvp in (Dictionary<string, object>)item)
                                {
                                    if (kvp.Key == "id")
                                        keyVal = (string)kvp.Value;
                                    else
                                        stringValue = (string)kvp.Value;
                                }

                                // A row without "id" gives a null key, and Add throws on that or
                                // on a repeated id.
                                fieldDict.Add(keyVal, stringValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates and fills each public dictionary field of obj whose value type carries CMSKey
        /// from the row list at data[key.Key], keying rows by their "id" member. String
        /// dictionaries come first because Parse only resolves CMSStringGroupReference members
        /// whose group is already registered.
        /// </summary>
        public static void ParseDictionaries(object obj, Dictionary<string, object> data, CMSReferenceCache referenceCache)
        {
            ParseStringDictionaries(obj, data, referenceCache);

            List<FieldInfo> fields = new List<FieldInfo>();

            fields.AddRange(obj.GetType().GetFields());

            foreach (FieldInfo field in fields)
            {
                Type fieldType = field.FieldType;

                object[] attribs;
                
                if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    if (fieldType.GetGenericArguments()[1] == typeof(string))
                        continue; // We don't support string dictionaries here
                    
                    attribs = fieldType.GetGenericArguments()[1].GetCustomAttributes(true);
                }
                else if (fieldType.BaseType.IsGenericType && fieldType.BaseType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    attribs = fieldType.BaseType.GetGenericArguments()[1].GetCustomAttributes(true); 
                }
                else
                    continue;

                foreach (Attribute attrib in attribs)
                {
                    CMSKey key = attrib as CMSKey;
                    if (key != null)
                    {
                        string name = key.Key;
                        // A missing key leaves the field as it was; optional keys log at info
                        // level, required ones at error level, and the loop goes on either way.
                        if (!data.ContainsKey(name))
                        {
                            if (key.Optional)
                            {
                                Debug.Log( "Data does not contain: " + name + ", skipping" );
                                continue;
                            }
                            else
                            {
                                Debug.LogError("Data does not contain: " + name);
                                continue;
                            }
                        }

                        List<object> list = data[name] as List<object>;
                        if (list == null)
                        {
                            Debug.LogError( "Data in non-group format for key: " + name + " type " + fieldType.ToString() );
                            continue;
                        }

                        Type dictType = field.FieldType;
                        if (!dictType.IsGenericType)
                            dictType = dictType.BaseType;
                        // Activator builds the declared field type, so a Dictionary<,> subclass
                        // stays that subclass and needs a public parameterless constructor.
                        object dict = Activator.CreateInstance(field.FieldType);
                        field.SetValue(obj, dict);

                        MethodInfo parseListGeneric = typeof(Parsing).GetMethod("ParseListToDictionary");
                        // The value type must meet ParseListToDictionary's CMSDataGroup and new()
                        // constraints, or MakeGenericMethod throws ArgumentException.
                        MethodInfo parseListFinal = parseListGeneric.MakeGenericMethod(dictType.GetGenericArguments());
                        parseListFinal.Invoke(null, new object[] { dict, list, referenceCache, "id" } );
                    }
                }
            }
        }

        /// <summary>
        /// Fills dict from data for each CMSKey attribute on TDataGroup, keying rows by "id". An
        /// optional key absent from data is skipped; a required one that is absent makes the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        public static void ParseDictionary<TKey, TDataGroup>(Dictionary<TKey, TDataGroup> dict, Dictionary<string, object> data, CMSReferenceCache referenceCache) where TDataGroup : CMSDataGroup, new()
        {
            CMSKey key = null;
            Type t = typeof(TDataGroup);
            object[] attribs = t.GetCustomAttributes(true);
            for (int i = 0; i < attribs.Length; ++i)
            {
                object attrib = attribs[i];

                key = attrib as CMSKey;
                if (key != null)
                {
                    if (key.Optional && !data.ContainsKey(key.Key))
                        continue;

                    List<object> list = (List<object>)data[key.Key];
                    ParseListToDictionary<TKey, TDataGroup>(dict, list, referenceCache );
                }
            }            
        }

        /// <summary>
        /// Parses each row into a new TDataGroup and stores it under the value Parse returns for
        /// the member whose CMSField name equals keyId, cast to TKey, so that member's value must
        /// fit TKey. A later row with the same key replaces an earlier one. References inside rows
        /// are only queued, so entries stay incomplete until CrossReference runs.
        /// </summary>
        public static void ParseListToDictionary<TKey, TDataGroup>(Dictionary<TKey, TDataGroup> dict, List<object> list, CMSReferenceCache referenceCache, string keyId = "id") where TDataGroup : CMSDataGroup, new()
        {
            for (int i = 0, l = list.Count; i < l; ++i)
            {
                TDataGroup tDataGroup;
                object key = Parse<TDataGroup>(out tDataGroup, (Dictionary<string,object>)list[i], referenceCache, keyId);
                dict[(TKey)key] = tDataGroup;
            }
        }

        public static void ParseMap<TDataCollection>(out TDataCollection def, Dictionary<string, object> data, CMSReferenceCache referenceCache, string keyId) where TDataCollection : CMSDataCollection, new()
        {
            Parse<TDataCollection>(out def, (Dictionary<string,object>)data[keyId], referenceCache, null);
        }

        /// <summary>
        /// Creates a TDataCollection and sets each public field, then each public property, that
        /// carries CMSField from data[Name], taking one source per member in this order: CMSDefault
        /// when the value is missing or null, a queued CMSReference, a CMSStringGroupReference
        /// lookup, the CMSParseFunction method, a CMSIndexedDictionary, then ParseByType. It
        /// returns the value of the member whose CMSField name equals fieldId, or null if that
        /// member is not set, and calls PostParse once all members are handled.
        /// </summary>
        public static object Parse<TDataCollection>(out TDataCollection def, Dictionary<string,object> data, CMSReferenceCache referenceCache, string fieldId) where TDataCollection : CMSDataCollection, new()
        {
            object id = null;
            
            def = new TDataCollection();

            Type t = typeof(TDataCollection);
           
            CMSField field;
            CMSParseFunction parseFunction;
            CMSReference reference;
            CMSIndexedDictionary idxDict;
            CMSDefault defaultVal;
            CMSStringGroupReference stringKeyRef;
            Dictionary<string, object> currentData;

            List<MemberInfo> memberInfos = new List<MemberInfo>();
            memberInfos.AddRange(t.GetFields());
            memberInfos.AddRange(t.GetProperties());
            
            foreach (MemberInfo fieldOrProp in memberInfos)
            {

                // Slots reset per member and currentData restarts at the top level, so nesting
                // chosen for one member does not carry into the next.
                field = null;
                parseFunction = null;
                reference = null;
                idxDict = null;
                defaultVal = null;
                stringKeyRef = null;
                currentData = data;
                
                object[] attribs = fieldOrProp.GetCustomAttributes(true);
                foreach (var attrib in attribs)
                {
                    if( attrib is CMSField )
                        field = (CMSField)attrib;
                    if (attrib is CMSParseFunction)
                        parseFunction = (CMSParseFunction)attrib;
                    if( attrib is CMSReference )
                        reference = (CMSReference)attrib;
                    if( attrib is CMSIndexedDictionary )
                        idxDict = (CMSIndexedDictionary)attrib;
                    if (attrib is CMSDefault)
                        defaultVal = (CMSDefault)attrib;
                    if (attrib is CMSStringGroupReference)
                        stringKeyRef = (CMSStringGroupReference)attrib;
                    // Each CMSCollectionField descends one level, e.g. Name "stats" reads this
                    // member from data["stats"]. A value there that is not an object is logged and
                    // the outer level kept; only that cast is caught, so a missing name throws
                    // KeyNotFoundException.
                    if (attrib is CMSCollectionField)
                    {
                        try
                        {
                            currentData = (Dictionary<string, object>)currentData[(attrib as CMSCollectionField).Name];
                        }
                        catch (InvalidCastException)
                        {
                            Debug.Log(String.Format("Collection '{0}' expecting field '{1}' to be a collection in it, it isn't", t.Name, (attrib as CMSCollectionField).Name));
                        }
                    }
                }

                if (field == null)
                    continue;

                // A present non-null value overrides any default; with neither, the member keeps
                // its constructor value and cannot become the returned id.
                if (currentData.ContainsKey(field.Name) && currentData[field.Name] != null)
                    defaultVal = null;
                else if (defaultVal == null)
                    continue;

                object value = null;
                Type fieldType = null;
                if (fieldOrProp is FieldInfo)
                {
                    fieldType = (fieldOrProp as FieldInfo).FieldType;
                }
                else if (fieldOrProp is PropertyInfo)
                {
                    fieldType = (fieldOrProp as PropertyInfo).PropertyType;
                }
                else
                {
                    break;
                }

                Type elementType = fieldType.GetElementType();
                bool hasValue = false;
                if (defaultVal != null)
                {
                    // The default is stored as declared, unconverted, so it must already match the
                    // member type.
                    value = defaultVal.Value;
                    hasValue = true;
                }

                // References arrive as "group.id" text; only the id part is kept, and the member
                // is queued under its declared type, or element type for arrays, so only
                // CrossReference for that exact type fills it.
                if (!hasValue && reference != null)
                {
                    if (elementType != null)
                    {
                        List < System.Object > dataList = currentData[field.Name] as List<System.Object>;
                        // Only the first element decides: a non-null non-string means inline
                        // objects, which an optional reference parses directly and a required one
                        // rejects with an error, leaving the member unset.
                        if (dataList.Count > 0 && dataList[0] != null && !(dataList[0] is string))
                        {
                            if (!reference.Optional)
                            {
                                Debug.LogError("field " + field.Name + " is a non-optional reference but the CMS is returning a non-string value");
                                continue;
                            }

                            value = ParseByType(fieldType, currentData[field.Name], referenceCache);
                            hasValue = true;
                        }
                        else
                        {
                            List<string> keys = new List<string>();
                            foreach (string entry in dataList)
                            {
                                // Null and empty entries are dropped, e.g. ["ships.a", "",
                                // "ships.b"] queues keys a and b.
                                if (entry == null || entry == string.Empty)
                                    continue;

                                keys.Add(entry.GetCmsReferenceId());
                            }

                            if (!referenceCache.ContainsKey(elementType))
                                referenceCache.Add(elementType, new List<CMSCachedReference>());

                            // The queued entry holds def, so the member is written on this
                            // instance after Parse has returned.
                            referenceCache[elementType].Add(new CMSCachedReferenceArray(def, fieldOrProp, keys));

                            continue;
                        }
                    }
                    else
                    {
                        if (currentData[field.Name] != null && !(currentData[field.Name] is string))
                        {
                            if (!reference.Optional)
                            {
                                Debug.LogError("field " + field.Name + " is a non-optional reference but the CMS is returning a non-string value");
                                continue;
                            }

                            value = ParseByType(fieldType, currentData[field.Name], referenceCache);
                            hasValue = true;
                        }
                        else
                        {
                            string key = ((string)currentData[field.Name]).GetCmsReferenceId();

                            if (!referenceCache.ContainsKey(fieldType))
                                referenceCache.Add(fieldType, new List<CMSCachedReference>());

                            referenceCache[fieldType].Add(new CMSCachedReference(def, fieldOrProp, key));

                            // Skipping here also skips the id capture, so a row's key member
                            // cannot be a reference.
                            continue;
                        }
                    }
                }

                // Applies only when ParseStringDictionaries registered the named group; otherwise
                // the later steps parse the raw value.
                if (!hasValue && stringKeyRef != null && referenceCache.StringDictionaries.ContainsKey(stringKeyRef.Key) )
                {
                    if (elementType != null)
                    {
                        List<System.Object> dataList = currentData[field.Name] as List<System.Object>;
                        List<string> keys = new List<string>();
                        // Each non-empty entry's id part is looked up in the group, throwing
                        // KeyNotFoundException if absent, and the result is a string[], so the
                        // member must be declared string[]. A non-string first element skips this
                        // branch and later steps handle the value.
                        if (dataList.Count == 0 || dataList[0] == null || dataList[0] is string)
                        {
                            foreach (string entry in dataList)
                            {
                                if (entry == null || entry == string.Empty)
                                    continue;

                                keys.Add( referenceCache.StringDictionaries[stringKeyRef.Key][entry.GetCmsReferenceId()] );
                            }

                            value = keys.ToArray();
                            hasValue = true;
                        }
                    }
                    else
                    {
                        string key = ((string)currentData[field.Name]).GetCmsReferenceId();
                        // A key missing from the group sets no value, so later steps still run;
                        // with none applying, ParseByType stores a string member's raw text, e.g.
                        // "names.x" itself.
                        if (!referenceCache.StringDictionaries[stringKeyRef.Key].ContainsKey(key))
                            value = null;
                        else
                        {
                            value = referenceCache.StringDictionaries[stringKeyRef.Key][key];
                            hasValue = true;
                        }
                    }
                }

                if (!hasValue && parseFunction != null)
                {
                    // GetMethod finds a public method by name on the collection type; it is
                    // invoked with the raw value as both target and sole argument, and the target
                    // is ignored for a static method, so a public static one-parameter method
                    // fits.
                    var function = typeof(TDataCollection).GetMethod(parseFunction.FunctionName);
                    value = function.Invoke(currentData[field.Name], new[] { currentData[field.Name] });
                    hasValue = true;
                }

                if (!hasValue && idxDict != null)
                {
                    // This rebuilds fieldType itself, so the member must be a closed generic
                    // dictionary; the raw value must be a List<object>, and rows are keyed by the
                    // member named in FieldIndex instead of "id".
                    Type genericType = fieldType.GetGenericTypeDefinition().MakeGenericType(fieldType.GetGenericArguments());
                    object dict = Activator.CreateInstance(genericType);
                    MethodInfo parseListGeneric = typeof(Parsing).GetMethod("ParseListToDictionary");
                    MethodInfo parseListFinal = parseListGeneric.MakeGenericMethod(fieldType.GetGenericArguments());
                    parseListFinal.Invoke(null, new object[] { dict, currentData[field.Name], referenceCache, idxDict.FieldIndex });
                    value = dict;
                    hasValue = true;
                }

                if (!hasValue)
                {
                    value = ParseByType(fieldType, currentData[field.Name], referenceCache);
                }

                // A property without a setter, or a value of the wrong type, makes SetValue throw
                // ArgumentException.
                if (fieldOrProp is FieldInfo)
                {
                    (fieldOrProp as FieldInfo).SetValue(def, value);
                }
                else if (fieldOrProp is PropertyInfo)
                {
                    (fieldOrProp as PropertyInfo).SetValue(def, value, null);
                }
                else
                {
                    throw new System.NotSupportedException("Unsupported MemberInfo Type");
                }

                // E.g. ParseListToDictionary passes "id", so the converted value of the member
                // tagged CMSField "id" becomes that row's key.
                if (field.Name == fieldId)
                {
                    id = value;
                }
            }
            
            // PostParse runs before references are resolved, so reference members still hold their
            // constructor values here.
            def.PostParse();

            return id;
        }

        /// <summary>
        /// Converts one raw value to fieldType: arrays element by element, then string, bool, int,
        /// float, enum, DateTime and nested CMSDataCollection types. Null data, other types and an
        /// InvalidCastException from a wrong raw type, e.g. "5" for an int, all give null.
        /// </summary>
        private static System.Object ParseByType(Type fieldType, System.Object data, CMSReferenceCache referenceCache)
        {
            if (data == null)
                return null;

            if (fieldType.GetElementType() != null)
            {
                return ParseArrayNonGeneric(fieldType.GetElementType(), data, referenceCache);
            }

            try
            {
                if (fieldType == typeof(string))
                {
                    return (data as System.String);
                }
                else if (fieldType == typeof(bool))
                {
                    return (bool)data;
                }
                else if (fieldType == typeof(int) )
                {
                    // Integers must arrive boxed as long, e.g. 7L becomes 7; a boxed int or double
                    // fails the unboxing and yields null.
                    return (int)((System.Int64)data);
                }
                else if(fieldType == typeof(float))
                {
                    return ParseFloat(data);
                }
                else if( fieldType == typeof(string[]) )
                {
                    return ParseStringArray(data);
                }
                else if( fieldType.IsEnum )
                {
                    try
                    {
                        // Underscores are dropped and case ignored first, so "crew_battle" matches
                        // CrewBattle; the raw text is tried next, and Enum.Parse also takes
                        // numeric text such as "2".
                        return Enum.Parse(fieldType, ((string)data).Replace("_", string.Empty), true);
                    }
                    catch (ArgumentException)
                    {
                    }

                    try
                    {
                        return Enum.Parse(fieldType, (string)data, true);
                    }
                    catch (ArgumentException)
                    {
                    }

                    // Unmatched text falls back to value 0, the first member of an enum with
                    // implicit values, and logs an error; a non-string raw value throws
                    // InvalidCastException at the first cast, which the outer catch turns into
                    // null.
                    object retVal = Enum.ToObject(fieldType, 0);
                    Debug.LogError("Unknown enum value: " + (string)data);
                    return retVal;
                }
                else if( fieldType == typeof(DateTime) )
                {
                    return ParseDateTime(data);
                }
                else if(typeof( CMSDataCollection).IsAssignableFrom( fieldType ) )
                {
                    MethodInfo parseGeneric = typeof(Parsing).GetMethod("Parse");
                    Type[] genericArgs = new Type[] { fieldType };

                    // A one-row list is unwrapped to its row; a longer list is not a dictionary,
                    // so Invoke rejects it with ArgumentException and null is returned. The empty
                    // fieldId means no id is captured.
                    if(data is List<System.Object> && (data as List<System.Object>).Count == 1)
                    {
                        data = (data as List<System.Object>)[0];
                    }

                    var parseSpecific = parseGeneric.MakeGenericMethod(genericArgs);
                    
                    var dataArgs = new object[] { null, data, referenceCache, string.Empty};
                    
                    try
                    {
                        // Invoke writes the out parameter back into dataArgs[0], which carries the
                        // result. Exceptions thrown inside Parse arrive wrapped in
                        // TargetInvocationException and are not caught here.
                        parseSpecific.Invoke(null, dataArgs);
                    }
                    catch (ArgumentException)
                    {
                        return null;
                    }
                    return dataArgs[0];
                }
            }
            catch (InvalidCastException)
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Builds an array of element type t with one slot per item of the List&lt;object&gt; data,
        /// each converted by ParseByType.
        /// </summary>
        public static System.Object ParseArrayNonGeneric(Type t, System.Object data, CMSReferenceCache referenceCache)
        {
            List<System.Object> list = data as List<System.Object>;

            Array arr = Array.CreateInstance(t, list.Count);

            int i = 0;
            foreach (var objElement in list)
            {
                arr.SetValue(ParseByType(t,objElement, referenceCache), i++);
            }

            return arr;
        }

        public static T[] ParseArray<T>(System.Object data, CMSReferenceCache referenceCache)
        {
            List<System.Object> list = data as List<System.Object>;

            T[] arr = new T[list.Count];

            int i = 0;
            foreach (var objElement in list)
            {
                arr[i++] = (T)ParseByType(typeof(T), objElement, referenceCache);
            }

            return arr;
        }

        /// <summary>
        /// Accepts a long, e.g. 3 becomes 3f, or a double, e.g. 2.5 becomes 2.5f; other boxed types
        /// throw InvalidCastException, which ParseByType turns into null.
        /// </summary>
        private static float ParseFloat(object obj)
        {
            if( obj is Int64 )
                return (float)System.Convert.ToDouble(obj);
            return (float)((double)obj);
        }

        private static string[] ParseStringArray(object objArray)
        {
            var list = objArray as List<System.Object>;

            string[] stringArray = new string[list.Count];

            int i = 0;
            foreach (string objElement in list)
            {
                stringArray[i++] = objElement;
            }

            return stringArray;
        }

        /// <summary>
        /// Reads text in the exact form yyyy-MM-ddTHH:mm:ss as UTC; without AdjustToUniversal the
        /// result is converted to local time. Text that does not match yields DateTime.MinValue
        /// with no error.
        /// </summary>
        public static DateTime ParseDateTime(object obj)
        {
            string utcTimeString = (string)obj;
            DateTime utcTime;
            DateTime.TryParseExact(utcTimeString, "yyyy-MM-ddTHH:mm:ss", null, System.Globalization.DateTimeStyles.AssumeUniversal, out utcTime);
            return utcTime;
        }
    }

    public static class ParsingExtensions
    {
        /// <summary>
        /// Text before the first dot, e.g. "ships.a.b" gives "ships"; with no dot Substring gets
        /// length -1 and throws ArgumentOutOfRangeException.
        /// </summary>
        public static string GetCmsReferenceGroup(this string s)
        {
            return s.Substring(0, s.IndexOf("."));
        }

        /// <summary>
        /// Text after the first dot, e.g. "ships.a.b" gives "a.b"; with no dot IndexOf gives -1, so
        /// the whole string is returned.
        /// </summary>
        public static string GetCmsReferenceId(this string s)
        {
            return s.Substring( s.IndexOf(".")+1);
        }
    }
}
