/*
 * Keeps a static table that maps action types to the effect selection options each one offers.
 * InitEffectDict fills it with nine entries and ReleaseEffectDict empties it. HasEffectSelection
 * and GetEffectSelectionList answer against whatever the table holds at that moment, so lookups
 * before Init or after Release find nothing.
 */
using PriviZo.ActionComponent;
using Tomato.DataBind.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SylaTec
{
    public static class ActionEffectHelper
    {
        /// <summary>
        /// readonly fixes only the reference; the contents are filled and cleared at run time and
        /// shared by all callers.
        /// </summary>
        private static readonly Dictionary<ActionTypeID, List<ActionEffectSelectionType>> EffectSelectionDictionary = new Dictionary<ActionTypeID, List<ActionEffectSelectionType>>();
        /// <summary>
        /// Uses Add, so calling this twice without ReleaseEffectDict in between throws
        /// ArgumentException on the first duplicate key.
        /// </summary>
        public static void InitEffectDict()
        {
            // The two 3D fly-text types offer the same five options, and each list keeps the order
            // written here.
            EffectSelectionDictionary.Add(
                ActionTypeID.ActionEffect_FlyText3D,
                new List<ActionEffectSelectionType>()
                {
                    ActionEffectSelectionType.Point,
                    ActionEffectSelectionType.Direction,
                    ActionEffectSelectionType.Strength,
                    ActionEffectSelectionType.Rotation,
                    ActionEffectSelectionType.OneByOne
                });

            EffectSelectionDictionary.Add(
                ActionTypeID.ActionEffect_Interval_FlyText3D,
                new List<ActionEffectSelectionType>()
                {
                    ActionEffectSelectionType.Point,
                    ActionEffectSelectionType.Direction,
                    ActionEffectSelectionType.Strength,
                    ActionEffectSelectionType.Rotation,
                    ActionEffectSelectionType.OneByOne
                });

            EffectSelectionDictionary.Add(ActionTypeID.ActionEffect_Swing, new List<ActionEffectSelectionType>()
            {
                ActionEffectSelectionType.SwingTextDirection,
                ActionEffectSelectionType.Strength,
                ActionEffectSelectionType.Times,
                ActionEffectSelectionType.OneByOne
            });

            // Picture expansion and water flow each take only a direction option plus Strength.
            EffectSelectionDictionary.Add(ActionTypeID.ActionEffect_ExpandPicture, new List<ActionEffectSelectionType>()
            {
                ActionEffectSelectionType.OpenDirection,
                ActionEffectSelectionType.Strength,
            });

            EffectSelectionDictionary.Add(ActionTypeID.ActionEffect_WaterFlow, new List<ActionEffectSelectionType>()
            {
                ActionEffectSelectionType.FlowDirection,
                ActionEffectSelectionType.Strength,
            });

            // 2D fly text has Times but no Point or Strength, unlike the 3D variants.
            EffectSelectionDictionary.Add(ActionTypeID.ActionEffect_FlyText2D, new List<ActionEffectSelectionType>()
            {
                ActionEffectSelectionType.Direction,
                ActionEffectSelectionType.Times,
                ActionEffectSelectionType.Rotation,
                ActionEffectSelectionType.OneByOne
            });

            EffectSelectionDictionary.Add(ActionTypeID.ActionEffect_ModelLoop, new List<ActionEffectSelectionType>()
            {
                ActionEffectSelectionType.ModelDirection,
                ActionEffectSelectionType.Strength,
                ActionEffectSelectionType.Times,
                ActionEffectSelectionType.Rotation,
            });

            // ModelOneTime and SelfieSelection use ModelStrength instead of Strength and have no
            // Times option.
            EffectSelectionDictionary.Add(ActionTypeID.ActionEffect_ModelOneTime, new List<ActionEffectSelectionType>()
            {
                ActionEffectSelectionType.ModelDirection,
                ActionEffectSelectionType.ModelStrength,
                ActionEffectSelectionType.Rotation,
            });

            EffectSelectionDictionary.Add(ActionTypeID.ActionEffect_SelfieSelection, new List<ActionEffectSelectionType>()
            {
                ActionEffectSelectionType.ModelDirection,
                ActionEffectSelectionType.ModelStrength,
                ActionEffectSelectionType.Rotation,
            });
        }

        public static void ReleaseEffectDict()
        {
            EffectSelectionDictionary.Clear();
        }

        public static bool HasEffectSelection(ActionTypeID actionTypeId)
        {
            return EffectSelectionDictionary.Keys.Contains(actionTypeId);
        }

        public static List<ActionEffectSelectionType> GetEffectSelectionList(ActionTypeID actionTypeId)
        {
            // A type missing from the table gives null, not an empty list, so callers must check
            // for null; a hit returns the stored list passed through Clone.
            return HasEffectSelection(actionTypeId) ? EffectSelectionDictionary[actionTypeId].Clone() : null;
        }
    }
}
