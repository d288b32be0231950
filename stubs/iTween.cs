// Stand-in for the iTween tween library: RotateTo, RotateBy (in whole turns), ScaleTo and
// ShakePosition over the frames of their "time", after their "delay", with every ease taken as
// linear. "onstart" and "oncomplete" are sent to "onstarttarget" / "oncompletetarget", else to the
// tweened object. As in iTween, each tween is a component on the tweened object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		launch(target, args, () => move(t.eulerAngles, values(args, t.eulerAngles), v => t.eulerAngles = v));
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		launch(target, args, () => move(t.eulerAngles, t.eulerAngles + values(args, Vector3.zero) * 360, v => t.eulerAngles = v));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		launch(target, args, () => move(t.localScale, values(args, t.localScale), v => t.localScale = v));
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		launch(target, args, () => {
			Vector3 from = t.position, amount = values(args, Vector3.zero);
			return k => t.position = k < 1 ? from + new Vector3(amount.x * UnityEngine.Random.Range(-1f, 1f), amount.y * UnityEngine.Random.Range(-1f, 1f), 0) * (1 - k) : from;
		});
	}

	// The x, y and z of args where given, else those of unset.
	static Vector3 values(Hashtable args, Vector3 unset)
	{
		return new Vector3(number(args, "x", unset.x), number(args, "y", unset.y), number(args, "z", unset.z));
	}

	static Action<float> move(Vector3 from, Vector3 to, Action<Vector3> set)
	{
		return k => set(from + (to - from) * k);
	}

	static float number(Hashtable args, string key, float unset)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : unset;
	}

	static void launch(GameObject target, Hashtable args, Func<Action<float>> begin)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.StartCoroutine(tween.run(args, begin));
	}

	IEnumerator run(Hashtable args, Func<Action<float>> begin)
	{
		float delay = number(args, "delay", 0), time = number(args, "time", 1);
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		message(args, "onstart");
		Action<float> apply = begin();
		for (float t = Time.deltaTime; t < time - 1e-4f; t += Time.deltaTime) {
			apply(t / time);
			yield return null;
		}
		apply(1);
		message(args, "oncomplete");
		Destroy(this);
	}

	void message(Hashtable args, string name)
	{
		if (args.ContainsKey(name)) {
			((args[name + "target"] as GameObject) ?? gameObject).SendMessage((string)args[name]);
		}
	}
}
