/*
 * Caches lists of Transforms and callbacks under a name, and adding the same name again replaces
 * the earlier entry. Get drops an entry and returns null once any of its objects has been
 * destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EltaTix
{
    public class GuideObject
    {
        public List<Transform> Objs;
        public List<Action> Callbacks;
    }
    public class GuideObjectPool
    {
        private readonly Dictionary<string, GuideObject> _pool = new Dictionary<string, GuideObject>();

        public void Add(string name, List<Transform> objs, List<Action> callbacks)
        {
            _pool[name] = new GuideObject() { Objs = objs, Callbacks = callbacks };
        }

        public GuideObject Get(string name)
        {
            // Throws KeyNotFoundException for a name that was never added; Unity's == null test
            // also catches destroyed Transforms.
            var objs = _pool[name];
            if (objs.Objs.Any(obj => obj == null))
            {
                _pool.Remove(name);
                return null;
            }
            return objs;
        }

        public void Clean()
        {
            _pool.Clear();
        }
    }
}
