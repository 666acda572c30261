/*
 * Base for state-machine actions that WaitForFinish polls; IsFinished starts true until something
 * sets it false.
 */
using CYVATRA.Shared.Actions;

namespace CYVATRA.Shared.Actions
{
	public abstract class AbstractBlockingAction : elbeRo.StateMachine.SerializedAction, IBlockingAction
	{
		bool isFinished = true;
		public virtual bool IsFinished
		{
			get { return isFinished; }
			set { isFinished = value; }
		}
	}
}
