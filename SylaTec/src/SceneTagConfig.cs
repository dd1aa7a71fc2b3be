/*
 * Holds a tag hierarchy loaded from JSON, where each parent tag type lists child tag types, plus
 * per-language display names for every type. ParseConfig fills Version, UpdateTime, the language
 * list, the mapping and the name table. GetTagDict then turns these into TagInfo pairs that hold a
 * type and its name in one language. A language's position in LanguageType selects the entry in
 * each name list, so every name list has to follow that order.
 */
using System;
using System.Collections.Generic;
using PriviZo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SylaTec
{
    public class SceneTagConfig
    {
        public string Version;
        public string UpdateTime;
        /// <summary>
        /// Language codes; a language's position here is its index into each _languageDict list.
        /// </summary>
        private readonly List<string> _languageType = new List<string>();
        /// <summary>
        /// Parent tag type to its child tag types, taken from the Mapping key.
        /// </summary>
        private readonly Dictionary<string, List<string>> _mappingDict = new Dictionary<string, List<string>>();
        /// <summary>
        /// Tag type to its names, one per language, taken from the Language key.
        /// </summary>
        private readonly Dictionary<string, List<string>> _languageDict = new Dictionary<string, List<string>>();

        public class TagInfo
        {
            public string Type;
            public string Name;
        }
        
        public Dictionary<TagInfo, List<TagInfo>> GetTagDict(string lanague)
        {
            if (_languageType.Count == 0)
            {
                // Returns null, not an empty dictionary, when no language list has been parsed.
                return null;
            }

            // An unknown language falls back to index 0; e.g. with ["zh","en"], asking for "fr"
            // yields the zh names.
            int index = _languageType.IndexOf(lanague);
            if (index < 0)
            {
                index = 0;
            }

            var result = new Dictionary<TagInfo, List<TagInfo>>();
            foreach (var item in _mappingDict)
            {
                // Parents without an entry in _languageDict are dropped, and so are children
                // without one, so only named tags appear.
                if (_languageDict.ContainsKey(item.Key))
                {
                    var list = new List<TagInfo>();
                    item.Value.ForEach(type =>
                    {
                        if (_languageDict.ContainsKey(type))
                        {
                            list.Add(new TagInfo()
                            {
                                Type = type,
                                Name = _languageDict[type][index]
                            });
                        }
                    });
                    // Keys are new TagInfo objects compared by reference, so a lookup with another
                    // TagInfo instance will not match; iterate the result instead.
                    result[new TagInfo()
                    {
                        Type = item.Key,
                        Name = _languageDict[item.Key][index]
                    }] = list;
                }
            }

            return result;
        }

        public bool ParseConfig(string path)
        {
            var jObj = JsonHelper.LoadConfig<JObject>(path);
            if (jObj != null)
            {
                try
                {
                    Version = jObj["Version"]?.ToString();
                    UpdateTime = jObj["UpdateTime"]?.ToString();

                    // A file without Mapping makes this line throw; the catch logs it and
                    // ParseConfig returns false, with Version and UpdateTime already overwritten.
                    var mapping = jObj["Mapping"].ToObject<Dictionary<string, List<string>>>();
                    if (mapping != null)
                    {
                        // Cleared only when the new section parsed, so a null section keeps the
                        // earlier contents.
                        _mappingDict.Clear();
                        DictAddRange(_mappingDict, mapping);
                    }

                    var langType = jObj["LanguageType"]?.ToObject<List<string>>();
                    if (langType != null)
                    {
                        _languageType.Clear();
                        _languageType.AddRange(langType);
                    }

                    var language = jObj["Language"].ToObject<Dictionary<string, List<string>>>();
                    if (language != null)
                    {
                        _languageDict.Clear();
                        DictAddRange(_languageDict, language);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    LogHelper.LogError($"{GetType()} ParseConfig Error: {path} {e}");
                }
            }
            else
            {
                LogHelper.LogError($"{GetType()} ParseConfig Error: {path} jObj is null");
            }
            return false;
        }

        /// <summary>
        /// Copies every entry of dictB into dictA, overwriting equal keys; returns false and copies
        /// nothing if either dictionary is null.
        /// </summary>
        private bool DictAddRange<TKey, TValue>(
        Dictionary<TKey, TValue> dictA,
        Dictionary<TKey, TValue> dictB)
        {
            if (dictA != null && dictB != null)
            {
                foreach (var item in dictB)
                {
                    dictA[item.Key] = item.Value;
                }
                return true;
            }
            return false;
        }
    }
}
