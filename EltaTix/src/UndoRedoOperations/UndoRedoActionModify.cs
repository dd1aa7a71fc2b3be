/*
 * Records one edit to an action's template, start type, speed type and sound settings as before
 * and after values, and writes either set back onto the same ActionData object on undo or redo.
 * Start and speed types are held as ints and cast to ActionStartType and ActionSpeedType when
 * applied. Both directions change nothing if the file, page or action reference given to the
 * constructor is null. The file and page are only checked for null and are not otherwise read.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using PriviZo.UndoRedo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.ShapeComponent;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using GalroRo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// 动作修改操作
    /// </summary>
    public class UndoRedoActionModify : UndoRedoOperation
    {
        private FileInstance fileInstance;
        private PageInstance pageInstance;
        private ActionData actionData;

        private string oldActionTemplateId;
        private string newActionTemplateId;

        /// <summary>
        /// Kept as plain ints and cast to the enum types only when applied, so any int is accepted
        /// here.
        /// </summary>
        private int oldActionStartType;
        private int newActionStartType;

        private int oldActionSpeedType;
        private int newActionSpeedType;

        private ActionSoundType oldSoundType = ActionSoundType.Default;
        private ActionSoundType newSoundType = ActionSoundType.Default;

        private string oldSoundId;
        private string newSoundId;

        private string oldSoundPath;
        private string newSoundPath;
        /// <summary>
        /// Old values come first and new values second, each in the order template id, start type,
        /// speed type, sound type, sound id, sound path. Nothing is read from the action itself, so
        /// the caller must capture the old values before applying the new ones.
        /// </summary>
        public UndoRedoActionModify(FileInstance file,PageInstance page,ActionData action,string oldActionTemplateId, 
            int oldActionStartType,int oldActionSpeedType,
            ActionSoundType oldSoundType, string oldSoundId,string oldSoundPath, string newActionTemplateId,
            int newActionStartType, int newActionSpeedType,
            ActionSoundType newSoundType,string newSoundId,string newSoundPath)
        {
            this.fileInstance = file;
            this.pageInstance = page;
            this.actionData = action;

            this.oldActionTemplateId = oldActionTemplateId;

            this.oldActionStartType = oldActionStartType;
            this.oldActionSpeedType = oldActionSpeedType;

            this.oldSoundType = oldSoundType;
            this.oldSoundId = oldSoundId;
            this.oldSoundPath = oldSoundPath;

            this.newActionTemplateId = newActionTemplateId;

            this.newActionStartType = newActionStartType;
            this.newActionSpeedType = newActionSpeedType;

            this.newSoundType = newSoundType;
            this.newSoundId = newSoundId;
            this.newSoundPath = newSoundPath;
        }

        public override void Undo()
        {
            // If any of the three references is null, Undo returns without touching anything.
            if (this.fileInstance != null && 
                this.pageInstance != null && 
                this.actionData != null)
            {
                // The template id is set and SyncTemplateData runs before the sound, speed and
                // start fields are written, so those fields hold the recorded values when Undo
                // returns.
                this.actionData.actionTemplateId = this.oldActionTemplateId;
                this.actionData.SyncTemplateData();

                this.actionData.soundType = this.oldSoundType;
                this.actionData.soundId = this.oldSoundId;
                this.actionData.soundPath = this.oldSoundPath;

                // The cast has no range check: an int of 2 becomes the ActionSpeedType with value
                // 2 whether or not one is declared.
                this.actionData.speedType = (ActionSpeedType)this.oldActionSpeedType;
                this.actionData.startType = (ActionStartType)this.oldActionStartType;
            }
        }

        public override void Redo()
        {
            if (this.fileInstance != null &&
                this.pageInstance != null &&
                this.actionData != null)
            {
                // Mirrors Undo step for step, using the new values.
                this.actionData.actionTemplateId = this.newActionTemplateId;
                this.actionData.SyncTemplateData();

                this.actionData.soundType = this.newSoundType;
                this.actionData.soundId = this.newSoundId;
                this.actionData.soundPath = this.newSoundPath;

                this.actionData.speedType = (ActionSpeedType)this.newActionSpeedType;
                this.actionData.startType = (ActionStartType)this.newActionStartType;
            }
        }
    }
}
