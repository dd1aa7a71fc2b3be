/*
 * Keeps one process-wide registry that maps a shape's GameObject to its ItemShape2D, so code
 * holding only the scene object can find its shape; entries are added and removed explicitly and
 * looked up by the same reference.
 */
namespace PriviZo.ShapeComponent
{
    using System.Collections.Generic;
    using UnityEngine;

    internal class ShapeItemManager
    {
        private static ShapeItemManager instance = null;
        private static readonly object locker = new object();
        private Dictionary<GameObject, ItemShape2D> dicItemShape = new Dictionary<GameObject, ItemShape2D>();

        private ShapeItemManager()
        {
        }

        internal static ShapeItemManager Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists, and the inner check
                // stops a thread that waited on the lock from creating a second instance.
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new ShapeItemManager();
                        }
                    }
                }

                return instance;
            }
        }

        internal void AddItemShape(GameObject objItemShape, ItemShape2D itemShape)
        {
            // For a duplicate key, the first ItemShape2D registered is kept and the new one is
            // ignored.
            if (!this.dicItemShape.ContainsKey(objItemShape))
            {
                this.dicItemShape.Add(objItemShape, itemShape);
            }
        }

        public void RemoveItemShape(GameObject objItemShape)
        {
            if (this.dicItemShape.ContainsKey(objItemShape))
            {
                this.dicItemShape.Remove(objItemShape);
            }
        }

        internal ItemShape2D GetItemShape(GameObject objItemShape)
        {
            // This uses Unity's equality operator, so a destroyed GameObject also counts as null
            // and yields null.
            if (objItemShape == null)
            {
                return null;
            }

            if (this.dicItemShape.ContainsKey(objItemShape))
            {
                return this.dicItemShape[objItemShape];
            }

            return null;
        }
    }
}
