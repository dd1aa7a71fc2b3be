/*
 * Turns parsed slide-animation data into action records for the action module. GetActionIdByType
 * maps an animation category and a preset name to an integer action id. Ids fall in bands per
 * category: 1xx entrance, 2xx emphasis, 3xx exit and 4xx motion path. It also clears a
 * caller-supplied support flag when a preset is only approximated or not recognised.
 * CreateActionData takes an action id and looks it up in the DefaultAction dictionary. It then
 * fills a new action from that default entry plus the animation's start, speed, visibility and
 * audio settings. An existing audio file is passed to the resource cache, whose callback may set
 * the sound id and path. No state is kept between calls.
 */
using PriviZo.ActionComponent;
using PriviZo.PPTParse;
using System.IO;
using GarreLor;

namespace SylaTec.LO
{
    /// <summary>
    /// Has no fields. Each method works only on its arguments and on the DefaultAction,
    /// ActionModule and ResFactory singletons.
    /// </summary>
    class LOActionDataFactory
    {
        /// <summary>
        /// Returns null in three cases: the animation has no target id, the default-action
        /// dictionary is null, or actionID has no entry in it. Otherwise the action comes from
        /// ActionModule.CreateAction, using the default entry's numeric id cast to ActionTypeID.
        /// Its fields are then overwritten from both the default entry and the animation.
        /// </summary>
        public ActionData CreateActionData(AnimData animData, int actionID, string itemId)
        {
            ActionData actionData = null;
            if (!string.IsNullOrEmpty(animData.AnimTargetId) && DefaultAction.Instance.AllActionInfoDic != null)
            {
                DefaultActionInfo defaultAction = null;
                // On a miss, TryGetValue leaves defaultAction null, so the null check below also
                // covers unknown ids.
                DefaultAction.Instance.AllActionInfoDic.TryGetValue(actionID, out defaultAction);
                if (defaultAction != null)
                {
                    actionData = ActionModule.Instance.CreateAction(itemId, (ActionTypeID)defaultAction.actionNumId);
                    actionData.actionTemplateId = defaultAction.actionTemplateId;
                    actionData.groupId = defaultAction.groupId;
                    actionData.discribe = defaultAction.describe;
                    actionData.imagePath = defaultAction.imagePath;
                    actionData.itemType = defaultAction.itemType;
                    actionData.effectType = defaultAction.effectType;
                    actionData.startType = GetActionDataStartType(animData.AnimStartType);
                    actionData.speedType = animData.SpeedType;
                    actionData.animPresetSubType = animData.AnimPresetSubType;
                    actionData.isPlayOverHide = animData.isPlayOverHide;
                    // The next-click hide flag is only derived when the object is not already
                    // hidden at the end of play. With isPlayOverHide true, isNextClickHide keeps
                    // whatever value CreateAction gave it.
                    if (!actionData.isPlayOverHide)
                    {
                        actionData.isNextClickHide = (animData.AnimTo == "hidden");
                    }
                    // The cache call comes before the assignments below. Whatever it or its
                    // callback writes to soundPath before this method returns is then replaced by
                    // the raw file path. A soundId set by the callback is kept.
                    GetAudioCacheID(animData, actionData);
                    actionData.soundPath = animData.AnimAudioFilePath;
                    actionData.soundType = ActionSoundType.Other;
                    actionData.itemId = itemId;
                }
            }
            return actionData;
        }
        /// <summary>
        /// Does nothing unless the audio path is non-empty and names an existing file. soundPath is
        /// set first, so the action carries a path even if the callback never runs or returns no
        /// entries.
        /// </summary>
        private void GetAudioCacheID(AnimData animationdata, ActionData actionData)
        {
            if (!string.IsNullOrEmpty(animationdata.AnimAudioFilePath) && File.Exists(animationdata.AnimAudioFilePath))
            {
                actionData.soundPath = animationdata.AnimAudioFilePath;
                ResFactory.Instance.SaveLocalResourceToCache(animationdata.AnimAudioFilePath, delegate (System.Collections.Generic.Dictionary<string, string> resDic, string errorMsg) {
                    // A null dictionary, such as when errorMsg reports a failure, leaves both
                    // sound fields as they were. The error text itself is not used.
                    if (resDic != null)
                    {
                        // Each entry overwrites the previous one, so with several entries the last
                        // one enumerated wins. An empty dictionary changes nothing.
                        foreach (var keyValuePair in resDic)
                        {
                            actionData.soundId = keyValuePair.Key;
                            actionData.soundPath = keyValuePair.Value;
                        }
                    }
                }, null);
            }
        }
        /// <summary>
        /// Maps the start-type strings to enum values. Any other string, including null, matches no
        /// case and yields ActionStartType.Default.
        /// </summary>
        private ActionStartType GetActionDataStartType(string animStartType)
        {
            ActionStartType result = ActionStartType.Default;
            switch (animStartType)
            {
                case "default":
                    result = ActionStartType.Default;
                    break;
                case "on-click":
                    result = ActionStartType.Click;
                    break;
                case "with-previous":
                    result = ActionStartType.With;
                    break;
                case "after-previous":
                    result = ActionStartType.After;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Dispatches on the category. Any AnimType other than these four returns 0 and leaves
        /// isSupport untouched. The helpers only ever set isSupport to false, never true, so a
        /// caller has to start it at true to learn anything from it.
        /// </summary>
        public int GetActionIdByType(string animPresetId, AnimType animType, ref bool isSupport)
        {
            int result = 0;
            switch (animType)
            {
                case AnimType.Entrance:
                    result = GetEnterActionIdByName(animPresetId, ref isSupport);
                    break;
                case AnimType.Emphasis:
                    result = GetEmphasisActionIdByName(animPresetId, ref isSupport);
                    break;
                case AnimType.Exit:
                    result = GetExitActionIdByName(animPresetId, ref isSupport);
                    break;
                case AnimType.Motionpath:
                    result = GetMotionPathActionIdByName(animPresetId, ref isSupport);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Unknown entrance names fall back to 112, the same id as "appear", and clear isSupport.
        /// So an unrecognised entrance still yields a usable id; the caller decides whether to keep
        /// it.
        /// </summary>
        private int GetEnterActionIdByName(string actionName, ref bool isSupport)
        {
            int result = 0;
            switch (actionName)
            {
                case "ooo-entrance-venetian-blinds":
                    result = 100;
                    break;
                case "ooo-entrance-fly-in":
                    result = 101;
                    break;
                case "ooo-entrance-diamond":
                    result = 102;
                    break;
                case "ooo-entrance-wheel":
                    result = 103;
                    break;
                case "ooo-entrance-circle":
                    result = 104;
                    break;
                case "ooo-entrance-box":
                    result = 105;
                    break;
                case "ooo-entrance-bounce":
                    result = 106;
                    break;
                // Gets the same id as boomerang, 113, but is flagged unsupported. Boomerang itself
                // stays supported.
                case "ooo-entrance-swivel":
                    result = 113;
                    isSupport = false;
                    break;
                case "ooo-entrance-boomerang":
                    result = 113;
                    break;
                case "ooo-entrance-pinwheel":
                    result = 108;
                    break;
                case "ooo-entrance-fade-in-and-swivel":
                    result = 109;
                    break;
                case "ooo-entrance-fade-in":
                    result = 110;
                    break;
                case "ooo-entrance-appear":
                    result = 112;
                    break;
                default:
                    isSupport = false;
                    result = 112;
                    break;
            }
            return result;
        }

        /// <summary>
        /// There is no default case here, unlike entrance and exit. An unknown emphasis name
        /// returns 0 and leaves isSupport unchanged. Most colour and lighting presets are
        /// approximated by 200 with the flag cleared; only grow-and-shrink keeps 200 as supported.
        /// </summary>
        private int GetEmphasisActionIdByName(string actionName, ref bool isSupport)
        {
            int result = 0;
            switch (actionName)
            {
                case "ooo-emphasis-grow-and-shrink":
                    result = 200;
                    break;
                case "ooo-emphasis-flash-bulb":
                    result = 200;
                    isSupport = false;
                    break;
                case "ooo-emphasis-flicker":
                    result = 200;
                    isSupport = false;
                    break;
                case "ooo-emphasis-desaturate":
                    result = 200;
                    isSupport = false;
                    break;
                case "ooo-emphasis-color-blend":
                    result = 200;
                    isSupport = false;
                    break;
                case "ooo-emphasis-teeter":
                    result = 200;
                    isSupport = false;
                    break;

                case "ooo-emphasis-fill-color":
                    result = 200;
                    isSupport = false;
                    break;
                case "ooo-emphasis-line-color":
                    result = 200;
                    isSupport = false;
                    break;
                case "ooo-emphasis-transparency":
                    result = 200;
                    isSupport = false;
                    break;
                case "ooo-emphasis-lighten":
                    result = 200;
                    isSupport = false;
                    break;
                case "ooo-emphasis-darken":
                    result = 200;
                    isSupport = false;
                    break;
                // Both complementary-colour variants share one mapping.
                case "ooo-emphasis-complementary-color-2":
                case "ooo-emphasis-complementary-color":
                    result = 200;
                    isSupport = false;
                    break;

                // These five names share id 201 and all stay supported.
                case "ooo-emphasis-contrasting-color":
                case "ooo-emphasis-grow-with-color":
                case "ooo-emphasis-shimmer":
                case "ooo-emphasis-blink":
                case "ooo-emphasis-spin":
                    result = 201;
                    break;

                case "ooo-emphasis-font-size":
                    result = 202;
                    break;

                case "ooo-emphasis-font":
                    result = 203;
                    break;

                case "ooo-emphasis-font-style":
                    result = 204;
                    break;

                // Every name in this 205 group clears isSupport except bold-reveal.
                case "ooo-emphasis-color-over-by-word":
                    result = 205;
                    isSupport = false;
                    break;
                case "ooo-emphasis-bold-reveal":
                    result = 205;
                    break;
                case "ooo-emphasis-font-color":
                    result = 205;
                    isSupport = false;
                    break;
                case "ooo-emphasis-reveal-underline":
                    result = 205;
                    isSupport = false;
                    break;
                case "ooo-emphasis-bold-flash":
                    result = 205;
                    isSupport = false;
                    break;
                case "ooo-emphasis-wave":
                    result = 205;
                    isSupport = false;
                    break;
            }
            return result;
        }
        /// <summary>
        /// An unknown exit name returns 312, the same as disappear, and clears isSupport.
        /// </summary>
        private int GetExitActionIdByName(string actionName, ref bool isSupport)
        {
            int result = 0;
            switch (actionName)
            {
                case "ooo-exit-venetian-blinds":
                    result = 301;
                    break;
                case "ooo-exit-fly-out":
                    result = 302;
                    break;
                case "ooo-exit-diamond":
                    result = 303;
                    break;
                case "ooo-exit-wheel":
                    result = 304;
                    break;
                case "ooo-exit-circle":
                    result = 305;
                    break;
                case "ooo-exit-box":
                    result = 306;
                    break;
                case "ooo-exit-bounce":
                    result = 307;
                    break;
                case "ooo-exit-boomerang":
                    result = 313;
                    break;
                // Swivel and fade-out-and-swivel both map to 309 and stay supported.
                case "ooo-exit-swivel":
                case "ooo-exit-fade-out-and-swivel":
                    result = 309;
                    break;
                case "ooo-exit-fade-out":
                    result = 310;
                    break;
                // Pinwheel shares disappear's id, 312, without clearing isSupport.
                case "ooo-exit-pinwheel":
                case "ooo-exit-disappear":
                    result = 312;
                    break;
                default:
                    result = 312;
                    isSupport = false;
                    break;
            }
            return result;
        }
        /// <summary>
        /// The six known directions map to 400 through 405 in case order. Any other name returns 0
        /// with isSupport cleared. Unlike entrance and exit, this category has no fallback id.
        /// </summary>
        private int GetMotionPathActionIdByName(string actionName, ref bool isSupport)
        {
            int result = 0;
            switch (actionName)
            {
                case "ooo-motionpath-up":
                    result = 400;
                    break;
                case "ooo-motionpath-down":
                    result = 401;
                    break;
                case "ooo-motionpath-left":
                    result = 402;
                    break;
                case "ooo-motionpath-right":
                    result = 403;
                    break;
                case "ooo-motionpath-diagonal-up-right":
                    result = 404;
                    break;
                case "ooo-motionpath-diagonal-down-right":
                    result = 405;
                    break;
                default:
                    isSupport = false;
                    break;
            }
            return result;
        }
    }
}
