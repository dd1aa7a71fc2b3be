namespace PriviZo.ActionComponent
{
    /// <summary>
    /// Makes the pages' actions.
    /// </summary>
    public class ActionModule
    {
        private static ActionModule instance = null;
        private static object locker = new object();

        public static ActionModule Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new ActionModule();
                        }
                    }
                }
                return instance;
            }
        }

        private ActionModule()
        {
        }

        /// <summary>
        /// A new action of the template for the item.
        /// </summary>
        public ActionData CreateAction(string itemId, ActionTypeID actionTypeID)
        {
            ActionData action = new ActionData();
            action.itemId = itemId;
            action.actionTemplateId = actionTypeID.ToString();
            return action;
        }
    }
}
