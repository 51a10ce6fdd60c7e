/*
 * Places hoops along x and links them into the chain the player must pass in order. In endless
 * mode Update adds a randomly sampled hoop SPAWN_DISTANCE ahead whenever the spawner's x is below
 * the camera's upper bound. In challenge mode the challenge's hoop list and the finish line are
 * laid out at once. Every hoop is linked to the previous one with SetNext and queued so the next
 * new game can disable it. currentHoop moves along those links on each pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HoopSpawner : Singleton<HoopSpawner>, Kernel.INewGame, Kernel.IPassHoop {
	public const float SPAWN_DISTANCE = 9f;

	private IHoop currentHoop;
	private IHoop latestHoop;
	private Queue<IHoop> hoops = new Queue<IHoop>();
	private int hoopsSpawned;
	private int nextCoinSpawnsIn;

	public IHoop GetCurrentHoop() {
		return currentHoop;
	}

	public int GetHoopsSpawned() {
		return hoopsSpawned;
	}

	public void OnNewGame() {
		hoopsSpawned = 0;
		// Restarting at x -6 puts the first endless hoop at x 3.
		transform.position = new Vector3(-6f, 0f, transform.position.z);

		// Empties the queue, disabling every hoop left from the previous game.
		while (hoops.Count > 0) {
			hoops.Dequeue().Disable();
		}
		latestHoop = null;

		SpawnStartHoops();
	}

	private void Update() {
		if (Kernel.i.IsEndless()) {
			// The spawner sits at the latest hoop, so this keeps spawning until the chain reaches
			// past the camera.
			if (transform.position.x < GameCamera.i.GetUpperBound()) {
				SpawnHoop();
			}	
		}
	}

	private void SpawnHoop() {
		IHoop hoop = SampleHoop();

		transform.position = NextPosition(latestHoop, hoop);

		hoop.SetPosition(transform.position);
		ChainHoop(hoop);
	}

	private void ChainHoop(IHoop hoop) {
		hoopsSpawned++;

		if (latestHoop != null) {
			latestHoop.SetNext(hoop);
		}
		latestHoop = hoop;
		hoops.Enqueue(hoop);
	}

	private Vector3 NextPosition(IHoop lastHoop, IHoop nextHoop) {
		Vector3 position = new Vector3(transform.position.x + SPAWN_DISTANCE, 0f, transform.position.z);

		// Height is parameter times the hoop's max height times a random fraction, with a random
		// sign: parameter 1, vertical max 4.5 and fraction 0.4 give 1.8 or -1.8.
		position.y = Parameters.SampleParameter("Hoop Height") * nextHoop.GetMaxHeight() * Random.value;
		if (Random.value < 0.5f) {
			position.y = -position.y;
		}

		if (lastHoop != null) {
			// Only an upper cap from the previous hoop's rule for this kind of next hoop; there is
			// no lower cap.
			position.y = Mathf.Min(position.y, lastHoop.GetNextMaxHeight(nextHoop));
		}

		return position;
	}
	
	public void OnHoopPassed( int swish) {
		// Expects a current hoop; the next one in the chain becomes current.
		currentHoop.Pass(swish);
		currentHoop = currentHoop.GetNext();
	}

	public void SpawnStartHoops() {
		if (Kernel.i.IsEndless()) {
			SpawnHoop();
			currentHoop = latestHoop;
			currentHoop.Activate();
		} else {
			SpawnChallengeHoops();
		}
	}

	private void SpawnChallengeHoops() {
		Challenge challenge = Kernel.i.GetChallenge();

		bool noneSpawnedYet = true;
		for (int i = 0; i < challenge.hoops.Count; i++) {
			// Distances add up from the previous hoop's x, while height is absolute.
			transform.position = new Vector3(transform.position.x + challenge.hoops[i].distance, challenge.hoops[i].height, transform.position.z);
			IHoop hoop = null;

			// An unknown type string creates no hoop, but the position still advances.
			switch (challenge.hoops[i].type) {
				case "static":
				hoop = StaticHoop.Get();
				break;

				case "vertical":
				hoop = VerticalHoop.Get();
				break;

				case "lateral":
				hoop = LateralHoop.Get();
				break;

				case "wtf":
				hoop = WTFHoop.Get();
				break;
			}

			if (hoop != null) {
				hoop.SetFromAbstract(challenge.hoops[i]);
				hoop.SetPosition(transform.position);
				ChainHoop(hoop);

				// The first hoop actually created becomes current and is activated.
				if (noneSpawnedYet) {
					currentHoop = latestHoop;
					currentHoop.Activate();
					noneSpawnedYet = false;
				}
			}
		}

		// Spawn FinishLine
		transform.position = new Vector3(transform.position.x + challenge.finishDistance, 0f, transform.position.z);
		// The finish line goes finishDistance past the last hoop position.
		FinishLine.i.transform.position = new Vector3(transform.position.x, 0f, FinishLine.i.transform.position.z);
	}

	public static IHoop SampleHoop() {
		// With moving probability 0.4 and lateral 0.5, the result is lateral 0.2, vertical 0.2 and
		// static 0.6.
		if (Random.value < Parameters.SampleParameter("Moving Hoop Probability")) {
			if (Random.value < Parameters.SampleParameter("Lateral Hoop Probability")) {
				return LateralHoop.Get();
			}

			return VerticalHoop.Get();
		}

		return StaticHoop.Get();
	}
}
