/*
 * Base for ScriptableObject tokens that fill a placeholder in a daily quest description. Each
 * token holds its placeholder text, its parent settings and the goal it targets. A constant token
 * returns its own stored value; otherwise GetPropertyValue reads a named public property by
 * reflection, first from the goal record and then from the goal asset.
 */
using CYVATRA.Game.DailyQuest.Goals;
using System;
using System.Reflection;
using UnityEngine;

namespace CYVATRA.Game.DailyQuest.Tokens
{
	public abstract class AbstractToken : ScriptableObject
    {
        #region SerializeFields
        [SerializeField]
        private string token = null;

        [SerializeField]
        [HideInInspector]
        private DailyQuestSettings parent = null;

        [SerializeField]
        [HideInInspector]
        private AbstractDailyQuestGoal targetGoal = null;

        [SerializeField]
        [HideInInspector]
        private string propertyName = null;

        /// <summary>
        /// When true, subclasses return their own stored value; when false, the value comes from
        /// GetPropertyValue.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        protected bool constant = true;
        #endregion

        #region Constructors
        protected AbstractToken()
        {

        }
        #endregion

        #region Properties
        public string Token
        {
            get
            {
                return this.token;
            }
        }

        public string PropertyName
        {
            get
            {
                return this.propertyName;
            }
        }

        public AbstractDailyQuestGoal TargetGoal
        {
            get
            {
                return this.targetGoal;
            }
        }
        #endregion

        #region Functions
        public abstract string GetValue(Records.DailyQuestGoalRecord record);

        protected virtual void OnEnable()
        {
            // Hides the token object from hierarchy views whenever it is enabled.
            this.hideFlags = HideFlags.HideInHierarchy;
        }

        protected string GetPropertyValue(Records.DailyQuestGoalRecord record)
        {
            // Searches the record's runtime type, so properties such as Progress or Value are
            // found; with PropertyName "Progress" the current progress comes back as text.
            PropertyInfo property = record.GetType().GetProperty(this.PropertyName, BindingFlags.Public | BindingFlags.Instance);

            if (property != null)
            {
                return Convert.ToString(property.GetGetMethod().Invoke(record, null));
            }
            else
            {
                // Falls back to the goal asset for names the record does not expose.
                property = this.TargetGoal.GetType().GetProperty(this.PropertyName, BindingFlags.Public | BindingFlags.Instance);

                if(property != null)
                {
                    return Convert.ToString(property.GetGetMethod().Invoke(this.TargetGoal, null));
                }
            }

            // Null when neither the record nor the goal has the property.
            return null;
        }
        #endregion
    }
}
