/*
 * Checks timed states of an FSMMonoBehaviour. A state with a duration hands over to its next state
 * when the time is up, and a duration and next state passed to ChangeState override the state's
 * own for one entry only. A timed event fires once per entry. Machine builds its three states in
 * Awake, and Frames advances the engine in quarter-second steps so timings can be counted in
 * frames.
 */
using ElvaRen.Framework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FSMStateTests
	{
		class Machine : FSMMonoBehaviour
		{
			public FSMState first, second, third;

			void Awake()
			{
				first = AddStateToList("first", null);
				second = AddStateToList("second", null);
				third = AddStateToList("third", null);
				// Only first is timed: it lasts one second and then leads to second.
				first.stateDuration = 1f;
				first.nextState = second;
			}
		}

		public FSMStateTests()
		{
			TestWorld.Reset();
		}

		static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				// At 0.25 s per frame, 4 frames make first's 1 s and 2 frames make the 0.5 s given
				// to ChangeState.
				EngineLoop.Frame(0.25f);
			}
		}

		[Fact]
		public void TimedStateHandsOverToItsNextStateWhenItsDurationIsUp()
		{
			Machine machine = new GameObject("Machine").AddComponent<Machine>();
			machine.ChangeState(machine.first);

			Frames(3);
			Assert.Same(machine.first, machine.currentState);
			// Three frames are 0.75 s of first's 1 s, so the state holds and stateFraction reads
			// 0.75.
			Assert.Equal(0.75f, machine.stateFraction, 3);
			Frames(1);
			Assert.Same(machine.second, machine.currentState);
		}

		[Fact]
		public void DurationAndNextGivenToChangeStateHoldForThatEntryOnly()
		{
			Machine machine = new GameObject("Machine").AddComponent<Machine>();
			machine.ChangeState(machine.first, 0.5f, machine.third);
			Frames(2);
			Assert.Same(machine.third, machine.currentState);

			// Entered without arguments, first falls back to its own 1 s and to second; the
			// earlier 0.5 s and third did not stick.
			machine.ChangeState(machine.first);
			Frames(3);
			Assert.Same(machine.first, machine.currentState);
			Frames(1);
			Assert.Same(machine.second, machine.currentState);
		}

		[Fact]
		public void TimedEventFiresOncePerEntry()
		{
			Machine machine = new GameObject("Machine").AddComponent<Machine>();
			int fired = 0;
			machine.third.AddTimedEvent(() => fired++, 0.5f);
			machine.ChangeState(machine.third);
			// Four frames are 1 s, well past the 0.5 s mark, yet the event has fired only once.
			Frames(4);
			Assert.Equal(1, fired);
			// Entering third again rearms the event, and two frames reach its 0.5 s mark.
			machine.ChangeState(machine.third);
			Frames(2);
			Assert.Equal(2, fired);
		}
	}
}
