/*
 * One bank animation entry: previous score, gained value, particle intensity.
 */
using UnityEngine;

public class QueueScore {
	public QueueScore() {}
	public int oldVal,val,intesity;
}
