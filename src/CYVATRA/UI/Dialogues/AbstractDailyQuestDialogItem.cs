/*
 * Base for pooled daily-quest list entries. Subclasses fill the shared finish button and quest
 * image from a DailyQuestRecord in UpdateData, and expose that record through Quest.
 */
using elbeRo.AssetVerifier.Attributes;
using elbeRo.General;
using CYVATRA.Game.DailyQuest.Records;
using CYVATRA.Game.DailyQuest.Goals;
using UnityEngine;

namespace CYVATRA.UI.Dialogues
{
    public abstract class AbstractDailyQuestDialogItem : CachedMonoBehaviour
    {
        public DailyQuestRecord Quest { get; protected set; }
        // objects

        [SerializeField, VerifyNotNull]
        protected GameObject finishQuestButton;

        // attributes
        [SerializeField]
        protected UISprite questImage;


        public virtual void UpdateData(DailyQuestRecord questRecord) { }

        protected virtual void OnReturnedToPool()
        {
            // Drops the record so a reused pooled entry keeps no old quest.
            Quest = null;
        }
    }
}
