/*
 * Stores smart key models so each can be looked up by its English name, Chinese name or label. It
 * also lists the distinct values of each field.
 */
using System.Collections.Generic;
using System.Linq;
using EvlaZo.GameHotKey.Model;

namespace EvlaZo.GameHotKey.Manager
{
    public class GameSmartKeyManager
    {
        /// <summary>
        /// Each model appears under three keys, so Values can contain the same model up to three
        /// times.
        /// </summary>
        private Dictionary<string, GameSmartKeyModel> _cacheMapping;

        public GameSmartKeyManager()
        {
            _cacheMapping = new Dictionary<string, GameSmartKeyModel>();
        }

        /// <summary>
        /// 增加智能映射关系
        /// </summary>
        public void AddMapping(string nameCn, string nameEn, string label, string macro)
        {
            var model = new GameSmartKeyModel()
            {
                CnName = nameCn,
                EnName = nameEn,
                Label = label,
                Macro =macro
            };

            // Later additions overwrite keys they share with earlier ones. An earlier model stays
            // reachable through any key that was not overwritten, and still appears in the lists.
            _cacheMapping[nameEn] = model;
            _cacheMapping[nameCn] = model;
            _cacheMapping[label] = model;
        }

        /// <summary>
        /// 获取映射
        /// </summary>
        public GameSmartKeyModel GetMappingByKey(string key)
        {
            // A missing key returns null instead of throwing.
            _cacheMapping.TryGetValue(key, out var value);
            return value;
        }

        public List<string> GetNameEnList()
        {
            // Distinct removes the repeats caused by the triple keys. AddMapping("A","B","C","m")
            // alone yields just ["B"].
            return _cacheMapping.Values.Select(mapping => mapping.EnName).Distinct().ToList();
        }

        public List<string> GetNameCnList()
        {
            return _cacheMapping.Values.Select(mapping => mapping.CnName).Distinct().ToList();
        }

        public List<string> GetLabelList()
        {
            return _cacheMapping.Values.Select(mapping => mapping.Label).Distinct().ToList();
        }
    }
}
