/*
 * Base for level assets that can be unlocked and expose a numeric id, title and sprites.
 */
using elbeRo.Localization;
using CYVATRA.Shop.Packages.Unlockables;
using UnityEngine;

namespace CYVATRA.Level
{
	public abstract class AbstractLevelData : AbstractUnlockable, ILevel
	{
		#region SerializeFields
		/// <summary>
		/// Stays -1 unless set on the asset; LevelDatabase.GetLevel matches levels by this value.
		/// </summary>
		[SerializeField]
		private int levelId = -1;
		#endregion

		#region Constructors
		protected AbstractLevelData()
		{
		}
		#endregion

		#region ILevel Interface
		public int LevelId
		{
			get
			{
				return this.levelId;
			}
		}
        
        public abstract string Title { get; }

        public abstract elbeRo.Legacy.NGUIExtensions.Base.SerializedSprite IconSprite { get; }

        public abstract elbeRo.Legacy.NGUIExtensions.Base.SerializedSprite BackgroundSprite { get; }

		public virtual bool IsPendingUnlock
		{
			// Plain virtual auto-property; subclasses may override it.
			get;

			set;
		}

		public virtual bool CanBeUnlocked 
		{ 
			get
			{ 
				return true;
			}
		}
        
        public virtual bool CountForWorldIndex
        {
            get
            {
                return false;
            }
        }
		#endregion
	}
}
