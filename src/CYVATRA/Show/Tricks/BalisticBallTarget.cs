/*
 * Trigger volume for physics balls. Each target registers in a static list shared by all
 * instances, and balls read that list when choosing where to aim. A ball entering is recorded,
 * announced through OnTriggerEntered and put into slow motion with the value 1.5. A ball leaving
 * has its slow motion stopped, is announced through OnTriggerLeft and is forgotten. When the last
 * registered target is disabled, every PhysicsBall in the scene has its indicator removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/Objective/BalisticBallTarget")]
	public sealed class BalisticBallTarget : PhysicsAttractor
	{
		public delegate void TargetDelegate(PhysicsBall ball);
		public event TargetDelegate OnTriggerEntered;
		public event TargetDelegate OnTriggerLeft;

		[SerializeField]
		private TargetType targetType;

		public TargetType TargetType {
			get {
				return targetType;
			}
			set {
				targetType = value;
			}
		}

		public Vector3 opening = Vector3.up; // this vector defines the direction of the target opening in relation to the target

		public static List<BalisticBallTarget> TargetInstances {
    		get {
    			return targetInstances;
    		}
    	}
		/// <summary>
		/// Targets are added in Start, which runs once per object, but removed in OnDisable, so a
		/// target that is disabled and then re-enabled does not reappear in this list.
		/// </summary>
		private static List<BalisticBallTarget> targetInstances = new List<BalisticBallTarget>();
		private ArrayList balls = new ArrayList();

		private void Start()
		{
			targetInstances.Add(this);
		}

		private void OnDisable()
		{
			targetInstances.Remove(this);

			if (targetInstances.Count == 0) {
				PhysicsBall[] balls = (PhysicsBall[]) FindObjectsOfType(typeof(PhysicsBall));
				foreach (var ball in balls) {
					ball.RemoveIndicator();
				}
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			PhysicsBall ball = other.GetComponent<PhysicsBall>();

			if (ball) {
				balls.Add(ball);

				if (OnTriggerEntered != null) {
					OnTriggerEntered(ball);
				}

				ball.StartSlomo(1.5f);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			PhysicsBall ball = other.GetComponent<PhysicsBall>();

			if (ball) {
				ball.StopSlomo();

				if (OnTriggerLeft != null) {
					OnTriggerLeft(ball);
				}
				
				if (balls.Contains(ball)) {
					balls.Remove(ball);
				}
			}
		}

		private void OnObstacleFading ()
		{
			// Stops slow motion for every ball still recorded as inside this trigger.
			foreach (PhysicsBall ball in balls)
            {
                ball.StopSlomo();
            }
        }
    }
}
