/*
 * Gives callers one shared, lazily created ModelEventManager through which they subscribe to model
 * import events, and stores those handlers in a WeakEvent collection.
 */
using ND3DPPTCommon;
using System;
using System.Collections.Generic;

namespace PriviZo.Model
{
    //Designed as Singelton class
    public class ModelEventManager
    {
        private static ModelEventManager instance = null;
        private static object locker = new object();

        public static ModelEventManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // Several threads may see null at once; the lock and the second check let only
                    // one of them construct the instance.
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new ModelEventManager();
                        }
                    }
                }
                return instance;
            }
        }

        //Delegate for PPT script to listen for Model3D events (such as Model Import successfully).
        public WeakEvent<EventHandler<ModelEventArgs>> modelEventDlgImport = new WeakEvent<EventHandler<ModelEventArgs>>();
        public event EventHandler<ModelEventArgs> OnModelEventImport
        {
            add
            {
                // Handlers added through this event and directly through the public field end up
                // in the same collection.
                modelEventDlgImport.Add(value);
            }
            remove
            {
                modelEventDlgImport.Remove(value);
            }
        }
    }
}
