/*
 * Starts and stops all five text action effects together and keeps the set of action types treated
 * as multi-type, which holds swing and flow light after Init. The two IsMultiType overloads check
 * that set by enum value or by enum name.
 */
using PriviZo.ActionComponent;
using System.Collections.Generic;
using System.Linq;


namespace SylaTec
{
    public static class ExtendActionHelper
    {
        private static readonly List<ActionTypeID> MultiTypeActions = new List<ActionTypeID>();


        public const string ModelSuff = "_Model";

        public static void Init()
        {
            ActionOpenTextEffect.Init();
            ActionSwingTextEffect.Init();
            ActionFlipEffect.Init();
            ActionFadeEffect.Init();
            ActionTextFlowLightEffect.Init();
            MultiTypeActions.Add(ActionTypeID.ID_SWING);
            MultiTypeActions.Add(ActionTypeID.ID_FLOW_LIGHT);
        }
        public static void Release() {
            ActionOpenTextEffect.Release();
            ActionSwingTextEffect.Release();
            ActionFlipEffect.Release();
            ActionFadeEffect.Release();
            ActionTextFlowLightEffect.Release();
            // Empties the set, so IsMultiType returns false for every id until Init runs again.
            MultiTypeActions.Clear();
        }
        public static bool IsMultiType(ActionTypeID id)
        {
            return MultiTypeActions.Contains(id);
        }

        public static bool IsMultiType(string id)
        {
            // Compares the enum names, so "ID_SWING" matches after Init; the comparison is
            // case-sensitive.
            return MultiTypeActions.Any(action => action.ToString().Equals(id));
        }

        /// <summary>
        /// Returns an empty string for null or empty input; otherwise adds "_Model" for models, so
        /// "icon" becomes "icon_Model".
        /// </summary>
        public static string CheckImageName(bool isModel, string imageName)
        {
            if (string.IsNullOrEmpty(imageName))
                return string.Empty;
            if (isModel)
                imageName += ModelSuff;
            return imageName;
        }
    }
}
