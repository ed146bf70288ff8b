/*
 * Exercises helper classes and behaviours one at a time after an engine reset, with RealTime off,
 * so timings follow Engine.Run and Engine.Frame. make builds a component on an inactive object,
 * lets the test set fields, then activates it, so start-up code sees those values. camera creates
 * tagged cameras for components that look them up by tag. Sections cover data helpers, behaviours
 * on objects, input and UI, the scene framework (loaders, routines, states, scene changes, fades)
 * and InfiniteScroll item controllers. A few tests boot real scenes with Run.Boot or load prefabs
 * from Resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Parts offered to callers that the game doesn't call yet (issue 13), each through its public members on plain objects
/// in a fresh stand-in world. PlayWindowSE has no test: it plays nothing on show or hide, so it has no effect to see.
/// </summary>
public class ComponentTests
{
	/// <summary>
	/// Runs before every test, so no object, camera or pool from one test is seen by the next.
	/// </summary>
	public ComponentTests() { Engine.Reset(); Engine.RealTime = false; }

	/// <summary>Built inactive so Awake sees the values set, then activated.</summary>
	static T make<T>(Action<T> set = null) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		// Unity doesn't call Awake for a component added to an inactive object until that object
		// is activated, so set runs before Awake.
		go.SetActive(false);
		T c = go.AddComponent<T>();
		set?.Invoke(c);
		go.SetActive(true);
		return c;
	}
	static T part<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		// worldPositionStays false keeps the child's local position, rotation and scale at their
		// defaults under the parent.
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}
	static Camera camera(string tag, Vector3 at)
	{
		// The tag is what tag-based lookups such as MenuCamera find. Tests that hand the camera
		// over directly use Untagged.
		var cam = new GameObject(tag) { tag = tag }.AddComponent<Camera>();
		cam.transform.position = at;
		return cam;
	}

	//------------------------------------------------------------------ data

	[Fact]
	public void BinaryStreamReadsBackWhatItWrote()
	{
		// Writes int, byte, string, double, long, bool and char, then reads them in the same order
		// from the written buffer. The buffer size given is 64.
		var w = new BinaryStream(64);
		w.write(7); w.write((byte)200); w.write("äb"); w.write(2.5); w.write(-3L); w.write(true); w.write('x');
		var r = new BinaryStream(w.getBuffer());
		Assert.Equal(7, r.readInt());
		Assert.Equal(200, r.readByte());
		// readString takes a byte count. "äb" is 3 bytes in UTF-8 (2 for ä, 1 for b), not its 2
		// chars.
		Assert.Equal("äb", r.readString(3));
		Assert.Equal(2.5, r.readDouble());
		Assert.Equal(-3L, r.readLong());
		Assert.True(r.readBool());
		Assert.Equal('x', r.readChar());
		// Equal positions show the reads consumed exactly the bytes written.
		Assert.Equal(w.getPos(), r.getPos());
	}

	class Inner : JsonParamBase { public int v = 0; }
	class Outer : JsonParamBase { public int id = 0; public Inner inner = null; }

	[Fact]
	public void JsonTableReadsANestedTableIntoASingleRecordField()
	{
		Outer[] dat;
		// The inner field's JSON is itself a table with num_results and entry. parce_basic must
		// put its single entry into the Inner field, giving v 5.
		Assert.True(JsonParamBase.parce_basic(out dat, "{\"t\":{\"num_results\":1,\"entry\":[{\"id\":1,\"inner\":{\"num_results\":1,\"entry\":[{\"v\":5}]}}]}}", "t"));
		Assert.Equal(5, dat.Single().inner.v);
	}

	[Fact]
	public void BitArraySetsClearsAndReverses()
	{
		var b = new BitArray(4);
		// Trace by index 0..3: setting bits 1 and 3 gives 0101, and reverse(3) flips bit 3 to give
		// 0100. reverse() with no index then flips all, giving 1011.
		b.set(1, true); b[3] = true; b.reverse(3);
		Assert.Equal(new[] { false, true, false, false }, Enumerable.Range(0, 4).Select(b.get).ToArray());
		b.reverse();
		Assert.Equal(new[] { true, false, true, true }, Enumerable.Range(0, 4).Select(i => b[i]).ToArray());
	}

	[Fact]
	public void ObjectPoolHandsOutTakesBackGrowsAndReleases()
	{
		// The pool is made with 2, so the third Create must grow it. Objects handed out are
		// active.
		var pool = new ObjectPool<BoxCollider>(2);
		BoxCollider a = pool.Create(), b = pool.Create(), c = pool.Create();
		Assert.Equal(3, pool.Count);
		Assert.True(a.gameObject.activeSelf && c.gameObject.activeSelf);
		// Remove(b) takes b out and RemoveAt(0) takes a, and both are deactivated. c moves to
		// index 0. Clear then empties the pool and deactivates c.
		pool.Remove(b);
		pool.RemoveAt(0);
		Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);
		Assert.Same(c, pool[0]);
		pool.Clear();
		Assert.Equal(0, pool.Count);
		Assert.False(c.gameObject.activeSelf);
		GameObject go = c.gameObject;
		// release destroys the pooled GameObjects. Unity finishes a Destroy at the end of the
		// frame, so only after Engine.Frame does the kept reference compare equal to null.
		pool.release();
		Engine.Frame();
		Assert.True(go == null);
	}

	[Fact]
	public void GZipPacksAndUnpacksBZip2()
	{
		// "Card 1 " repeated 2000 times is 14000 bytes that compress well. The first three packed
		// bytes must be the bzip2 signature BZh.
		byte[] data = System.Text.Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("Card 1 ", 2000)));
		byte[] packed = GZip.compress(data);
		Assert.Equal("BZh", System.Text.Encoding.ASCII.GetString(packed, 0, 3));
		Assert.True(packed.Length < data.Length);
		Assert.Equal(data, GZip.decompress(packed));
		string file = Path.GetTempFileName();
		File.WriteAllBytes(file, packed);
		// The same data must come back from a file path, and from decompressAsync run as a
		// coroutine, which leaves its result in GZip.last_data.
		Assert.Equal(data, GZip.decompress(file));
		CoroutinePlayer.Instance.StartCoroutine(GZip.decompressAsync(packed));
		Engine.Run(0.2f);
		Assert.Equal(data, GZip.last_data);
	}

	[Fact]
	public void AesFileLiesUnderTheMd5NameAndReadsBack()
	{
		// A fresh directory per run, so no earlier file can satisfy the Exists checks.
		string dir = Path.Combine(Path.GetTempPath(), "aes-" + Guid.NewGuid().ToString("N"));
		string path = dir + "/save.dat";
		byte[] data = { 1, 2, 3, 250 };
		Aes.Encrypt(data, path, "pass");
		// The file lies beside the given path under the md5 of its file name, not under save.dat.
		// Exists, Decrypt and Delete take the plain path and map it the same way.
		Assert.True(File.Exists(dir + "/" + Libs.md5("save.dat")));
		Assert.False(File.Exists(path));
		Assert.True(Aes.Exists(path));
		Assert.Equal(data, Aes.Decrypt(path, "pass"));
		Aes.Delete(path);
		Assert.False(Aes.Exists(path));
	}

	class Cached { public int A = 0; int b = 0; public string Name { get; set; } public int B() { return b; } }

	[Fact]
	public void ReflectionCacheMapsFieldsAndPropertiesByName()
	{
		MsgPack.ReflectionCacheEntry e = MsgPack.ReflectionCache.Lookup(typeof(Cached));
		// The keys include the private field b and the auto-property Name, but not the method B.
		// Ordinal sort puts uppercase first: A, Name, b.
		Assert.Equal(new[] { "A", "Name", "b" }, e.FieldMap.Keys.OrderBy(k => k, StringComparer.Ordinal).ToArray());
		// A second Lookup returns the cached entry. After RemoveCache, Lookup builds a new one.
		Assert.Same(e, MsgPack.ReflectionCache.Lookup(typeof(Cached)));
		MsgPack.ReflectionCache.RemoveCache(typeof(Cached));
		Assert.NotSame(e, MsgPack.ReflectionCache.Lookup(typeof(Cached)));
	}

	[Fact]
	public void LibsHashesEncodesSplitsAndTellsTime()
	{
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Libs.md5("abc"));
		// The string and byte overloads must agree for the UTF-8 bytes of the same text, and the
		// HMAC result is compared as lowercase hex.
		Assert.Equal(Libs.md5("abc"), Libs.md5(System.Text.Encoding.UTF8.GetBytes("abc")));
		Assert.Equal("de7c9b85b8b78aa6bc8a7a36f70a90701c9db4d9",
			Convert.ToHexString(Libs.hmac_sha1("The quick brown fox jumps over the lazy dog", "key")).ToLowerInvariant());
		byte[] raw = { 0xfb, 0xff, 0x01 };
		// Bytes fb ff 01 in plain base64 are +/8B. The url form swaps + for - and / for _, and
		// three bytes need no padding.
		Assert.Equal("-_8B", Libs.base64url_encode(raw));
		Assert.Equal(raw, Libs.base64url_decode("-_8B"));
		Assert.Equal(raw, Libs.base64_decode(Libs.base64_encode(raw)));
		// separateNum gives decimal digits, most significant first: 4096 gives 4, 0, 9, 6.
		// separateNumF marks the point with -1: 12.25 with 2 decimals gives 1, 2, -1, 2, 5. 12
		// with 1 decimal gives only 1, 2, with no point.
		Assert.Equal(new[] { 4, 0, 9, 6 }, Libs.separateNum(4096));
		Assert.Equal(new[] { 1, 2, -1, 2, 5 }, Libs.separateNumF(12.25f, 2));
		Assert.Equal(new[] { 1, 2 }, Libs.separateNumF(12f, 1));
		// Matches don't overlap: aa occurs twice in aaaa, not three times.
		Assert.Equal(2, Libs.getCountString("aaaa", "aa"));
		Assert.Equal("カード 1", Libs.ConvertEncoding("カード 1", System.Text.Encoding.UTF8));
		// 86400 seconds is exactly one day after the Unix epoch.
		Assert.Equal(86400, Libs.calcDateToUnix(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc)));
		Assert.InRange(Libs.getNowLocalUnixTime() - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -2, 2);
		// The expected form pads the month to two digits but leaves the day as written.
		Assert.Equal("2001/02/3 04:05:06", Libs.createTimePerSlashString(new DateTime(2001, 2, 3, 4, 5, 6)));
		// Full-width digits become ASCII digits.
		Assert.Equal("123", Libs.replacementNumberBigToSmall("１２３"));
		// Text made only of a space, an ideographic space and a tab counts as none.
		Assert.True(Libs.isStringNone(" 　\t"));
		Assert.Equal(3687, Libs.getHashID("ab"));
		// 256 is 1 << 8, so the bit index is 8.
		Assert.Equal(8, Libs.convertLayerBit(256));

		var near = new Libs.SortedArray<int, int>();
		// diff is element minus key. FindOfNear must return the closest element: 29 gives 30, and
		// 49 gives 50.
		Libs.SortedArray<int, int>.CompFunc diff = (e, k) => e - k;
		foreach (int v in new[] { 10, 20, 30, 40, 50 }) near.Insert(v, v, diff);
		Assert.Equal(30, near.FindOfNear(29, diff));
		Assert.Equal(50, near.FindOfNear(49, diff));

		Camera cam = camera("Untagged", Vector3.zero);
		// screenCapture is a coroutine driven to its end by hand. Afterwards a texture must exist,
		// and RenderTexture.active and the camera's target must both be null.
		IEnumerator capture = Libs.screenCapture(cam, 8, 4);
		while (capture.MoveNext()) { }
		Assert.NotNull(Libs.LastCaptureTex);
		Assert.Null(RenderTexture.active);
		Assert.Null(cam.targetTexture);
	}

	/// <summary>Unix time is the same instant in every zone: checked with the process in Tokyo (UTC+9).</summary>
	[Fact]
	public void LibsUnixTimesHoldOutsideUtc()
	{
		// TZ is saved and restored in finally, with ClearCachedData after each change, because
		// TimeZoneInfo.Local caches the zone and later tests need the original.
		string tz = Environment.GetEnvironmentVariable("TZ");
		try
		{
			Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
			TimeZoneInfo.ClearCachedData();
			// Confirms the zone switch took effect. Otherwise the checks below would run in the
			// old zone and prove nothing.
			Assert.Equal(TimeSpan.FromHours(9), TimeZoneInfo.Local.BaseUtcOffset);
			// 86400 must map to one day after the epoch as a UTC DateTime, not shifted by the +9 h
			// offset.
			Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), Libs.calcUnixToDate(86400));
			Assert.InRange(Libs.getNowLocalTime() - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 0.001, -2.0, 2.0);
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", tz);
			TimeZoneInfo.ClearCachedData();
		}
	}

	[Fact]
	public void MMathWrapsRatiosLerpsAndRounds()
	{
		Assert.Equal(3, MMath.loop(12, 10, 0));
		// 15 lies halfway from 10 to 20, giving 0.5. Equal ends give 0 rather than a division by
		// zero.
		Assert.Equal(0.5f, MMath.facter(10, 20, 15));
		Assert.Equal(0f, MMath.facter(10, 10, 15));
		// The result keeps the dividend's sign: -7 mod 3 is -1, not 2.
		Assert.Equal(-1f, MMath.fmod(-7f, 3f));
		// Neither lerp clamps: t 1.5 from 0 to 10 gives 15, and t -0.5 toward x 10 gives x -5.
		Assert.Equal(15f, MMath.lerp(0, 10, 1.5f));
		Assert.Equal(new Vector3(-5, 0, 0), MMath.lerpVector3(Vector3.zero, new Vector3(10, 0, 0), -0.5f));
		// The binary digits are written as a decimal number. 5 gives 101, and 1029 = 1024 + 4 + 1
		// gives 10000000101, which needs a long.
		Assert.Equal(101, MMath.two2Ten(5));
		Assert.Equal(10000000101L, MMath.two2Ten(1029));
		// Rounds up or down at 2 decimals, compared to 4 places to allow float error.
		Assert.Equal(1.24f, MMath.Ceil(1.231f, 2), 4);
		Assert.Equal(1.23f, MMath.Floor(1.239f, 2), 4);
		// A zero divisor gives 0.
		Assert.Equal(0f, MMath.dev(1, 0));
	}

	//------------------------------------------------------------------ behaviours on objects

	[Fact]
	public void CountUpsStepToTheEndAndStopReportsIt()
	{
		var steps = new List<int>();
		CountUp_Simple simple = make<CountUp_Simple>();
		simple.ChangeCB = steps.Add;
		// play(5, 2, 0.05) counts down from 5 to 2. ChangeCB sees each value after the start (4,
		// 3, 2), and IsCount is false within 0.5 s.
		simple.play(5, 2, 0.05f);
		Assert.True(simple.IsCount);
		Engine.Run(0.5f);
		Assert.False(simple.IsCount);
		Assert.Equal(new[] { 4, 3, 2 }, steps);

		var seen = new List<int>();
		Countup_TimeLinear linear = make<Countup_TimeLinear>();
		linear.ChangeCB = seen.Add;
		linear.play(0, 10, 0.3f);
		Engine.Run(0.5f);
		Assert.False(linear.IsCount);
		// The linear count reports non-decreasing values ending at 10. stop after the end leaves
		// the last reported value at 10.
		Assert.Equal(seen.OrderBy(x => x), seen);
		Assert.Equal(10, seen.Last());
		linear.stop();
		Assert.Equal(10, seen.Last());
	}

	[Fact]
	public void ShakeRestartsFromRestAndPutsTheObjectBack()
	{
		// IsAawkePlay, set before Awake, makes the shake start on activation, so the object has
		// moved 0.05 s later.
		Shake shake = make<Shake>(s => { s.ShakeTime = 0.2f; s.IsAawkePlay = true; });
		Vector3 home = new Vector3(1, 2, 0);
		shake.transform.localPosition = home;
		Engine.Run(0.05f);
		Assert.NotEqual(home, shake.transform.localPosition);
		// play in the middle of a shake must leave exactly one iTween on the object. Once it ends,
		// the iTween is gone and the object is back at home.
		shake.StartCoroutine(shake.play());
		Engine.Frame();
		Assert.Single(shake.GetComponents<iTween>());
		Engine.Run(0.4f);
		Assert.Null(shake.GetComponent<iTween>());
		Assert.Equal(home, shake.transform.localPosition);
	}

	[Fact]
	public void DragerReportsTheOffsetFromThePressPastMinDistance()
	{
		var drags = new List<Vector3>();
		Drager d = make<Drager>(x => x.MinDistance = 10f);
		d.OnDraging = drags.Add;
		// The press is at x 100. A move to 105 is 5, under MinDistance 10, and reports nothing. At
		// 130 the offset from the press, 30, is reported once.
		Input.mousePosition = new Vector3(100, 100, 0);
		Input.Hold(KeyCode.Mouse0);
		Engine.Frame();
		Input.mousePosition = new Vector3(105, 100, 0);
		Engine.Frame();
		Assert.Empty(drags);
		Input.mousePosition = new Vector3(130, 100, 0);
		Engine.Frame();
		Assert.Equal(new Vector3(30, 0, 0), drags.Single());
	}

	static Touch touch(int id, float x, TouchPhase phase) { return new Touch { fingerId = id, position = new Vector2(x, 100), phase = phase }; }

	[Fact]
	public void PincherReportsTheSpreadAroundTheFingersMiddle()
	{
		var pinches = new List<(Vector2 center, float wheel)>();
		Pincher p = make<Pincher>();
		p.OnPinch = (c, w) => pinches.Add((c, w));
		// Fingers at 100 and 300 centre on 200, and the first frame reports wheel 0. Moving them
		// to 50 and 350 widens the spread from 200 to 300. The change of 100 is scaled by
		// Screen.width over the base width.
		Input.SetTouches(touch(0, 100, TouchPhase.Began), touch(1, 300, TouchPhase.Began));
		Engine.Frame();
		Input.SetTouches(touch(0, 50, TouchPhase.Moved), touch(1, 350, TouchPhase.Moved));
		Engine.Frame();
		Assert.Equal(2, pinches.Count);
		Assert.Equal(0f, pinches[0].wheel);
		Assert.Equal(new Vector2(200, 100), pinches[1].center);
		Assert.Equal(100f * Screen.width / Configs.BASE_RESOLUTION.x, pinches[1].wheel, 3);
	}

	[Fact]
	public void BillboardsTurnTheirFrontToTheCamera()
	{
		Camera cam = camera("Untagged", new Vector3(10, 0, 0));
		Billboard b = make<Billboard>(x => x.cameraToLookAt = cam);
		// Yaw 270 turns local +z toward -x, so local -z faces the camera at x 10. With the camera
		// at -10, the yaw becomes 90.
		Assert.Equal(270f, b.transform.localEulerAngles.y, 2);
		cam.transform.position = new Vector3(-10, 0, 0);
		Engine.Frame();
		Assert.Equal(90f, b.transform.localEulerAngles.y, 2);

		Camera menu = camera("MenuCamera", new Vector3(10, 0, 0));
		// Cam2D makes AppliBillboard pick the MenuCamera-tagged camera itself, and it turns at
		// activation like Billboard.
		AppliBillboard a = make<AppliBillboard>(x => x.cam_type = AppliBillboard.eCamera.Cam2D);
		Assert.Same(menu, a.cameraToLookAt);
		Assert.Equal(270f, a.transform.localEulerAngles.y, 2);
	}

	[Fact]
	public void AspectRatioControllerLetterboxesANarrowScreen()
	{
		var go = new GameObject("Cam", typeof(Camera), typeof(AspectRatioController));
		Rect r = go.GetComponent<Camera>().pixelRect;
		// The expected rect keeps 800:480. Its height is the screen width × 480/800, centred
		// vertically: a 1000-wide screen would give 600 high.
		float h = Screen.width * 480f / 800f;
		Assert.Equal(h, r.height, 2);
		Assert.Equal((Screen.height - h) / 2f, r.y, 2);
		Assert.Equal(800f / 480f, AspectRatioController.NowScreenAspect, 4);
		// The expected result for 2000 by 480 is the full 0..1 rect and orthographicSize 1.
		go.GetComponent<AspectRatioController>().adjustmentViewPort(2000, 480);
		Assert.Equal(new Rect(0, 0, 1, 1), go.GetComponent<Camera>().rect);
		Assert.Equal(1f, go.GetComponent<Camera>().orthographicSize);
	}

	[Fact]
	public void BindPositionClampsIntoItsArea()
	{
		// Rect(0, 0, 10, 4) acts as an area centred on the origin, ±5 in x and ±2 in y. (20, 1)
		// clamps to (5, 1) and (1, -9) to (1, -2). z is left alone.
		BindPosition b = make<BindPosition>(x => x.bind_scale = new Rect(0, 0, 10, 4));
		b.transform.position = new Vector3(20, 1, 0);
		Engine.Frame();
		Assert.Equal(new Vector3(5, 1, 0), b.transform.position);
		b.transform.position = new Vector3(1, -9, 3);
		Engine.Frame();
		Assert.Equal(new Vector3(1, -2, 3), b.transform.position);
	}

	[Fact]
	public void ColliderAreaDisablesItsColliderOutsideTheArea()
	{
		var checks = new List<bool>();
		ColliderArea area = make<ColliderArea>(a =>
		{
			a.gameObject.AddComponent<BoxCollider>();
			// CheckBounds (±5) governs the collider, and CheckCBBounds (±2) decides what OnCheckCB
			// reports.
			a.CheckBounds = new Bounds(Vector3.zero, new Vector3(10, 10, 10));
			a.CheckCBBounds = new Bounds(Vector3.zero, new Vector3(4, 4, 4));
		});
		area.OnCheckCB = checks.Add;
		Collider col = area.GetComponent<Collider>();
		// At x 3 the object is inside ±5 but outside ±2, so the collider stays on while the
		// callback reports false. At 0 the callback reports true. At 20 the collider is disabled.
		area.transform.position = new Vector3(3, 0, 0);
		Engine.Run(0.15f);
		Assert.True(col.enabled);
		Assert.False(checks.Last());
		area.transform.position = Vector3.zero;
		Engine.Run(0.15f);
		Assert.True(checks.Last());
		area.transform.position = new Vector3(20, 0, 0);
		Engine.Run(0.15f);
		Assert.False(col.enabled);
	}

	[Fact]
	public void ColliderAreaEnablesItsColliderAgainBackInside()
	{
		ColliderArea area = make<ColliderArea>(a =>
		{
			a.gameObject.AddComponent<BoxCollider>();
			// The bounds are centred at x 10, so 30 lies outside and 10 inside. Moving back must
			// turn the collider on again.
			a.CheckBounds = new Bounds(new Vector3(10, 0, 0), new Vector3(10, 10, 10));
		});
		Collider col = area.GetComponent<Collider>();
		area.transform.position = new Vector3(30, 0, 0);
		Engine.Run(0.15f);
		Assert.False(col.enabled);
		area.transform.position = new Vector3(10, 0, 0);
		Engine.Run(0.15f);
		Assert.True(col.enabled);
	}

	[Fact]
	public void OutOfScreenItemActiveHidesItsItemsOffScreen()
	{
		// The orthographic MenuCamera sits at the origin. The row's item is deactivated when the
		// row moves to x 100 and reactivated back at 0.
		camera("MenuCamera", Vector3.zero).orthographic = true;
		var row = new GameObject("Row");
		Item item = card(row.transform);
		row.AddComponent<OutOfScreenItemActive>();
		Engine.Frame();
		Assert.True(item.gameObject.activeSelf);
		row.transform.position = new Vector3(100, 0, 0);
		Engine.Frame();
		Assert.False(item.gameObject.activeSelf);
		row.transform.position = Vector3.zero;
		Engine.Frame();
		Assert.True(item.gameObject.activeSelf);
	}

	[Fact]
	public void AnimEventReceverForwardsTheEventCode()
	{
		var codes = new List<string>();
		AnimEventRecever r = make<AnimEventRecever>();
		// The message sent before OnEventCB is set must reach no list, so only hit is recorded.
		r.gameObject.SendMessage("onEvent", "dropped");
		r.OnEventCB = codes.Add;
		r.gameObject.SendMessage("onEvent", "hit");
		Assert.Equal(new[] { "hit" }, codes);
	}

	[Fact]
	public void ColourAndSortModeComponentsApplyTheirValues()
	{
		// Values set before activation are applied at start. Later changes to color are applied by
		// the next frame.
		CameraSortMode sort = make<CameraSortMode>(c => { c.gameObject.AddComponent<Camera>(); c.SortMode = TransparencySortMode.Orthographic; });
		Assert.Equal(TransparencySortMode.Orthographic, sort.GetComponent<Camera>().transparencySortMode);
		ParticleColor particle = make<ParticleColor>(c => { c.gameObject.AddComponent<ParticleAnimator>(); c.color = Color.red; });
		TextMeshColor text = make<TextMeshColor>(c => { c.gameObject.AddComponent<TextMesh>(); c.color = Color.red; });
		Assert.All(particle.anim.colorAnimation, c => Assert.Equal(Color.red, c));
		Assert.Equal(Color.red, text.text.color);
		particle.color = text.color = Color.blue;
		Engine.Frame();
		Assert.All(particle.GetComponent<ParticleAnimator>().colorAnimation, c => Assert.Equal(Color.blue, c));
		Assert.Equal(Color.blue, text.GetComponent<TextMesh>().color);
	}

	[Fact]
	public void TweenObjectSendsZeroToOneThenEndsAndGoes()
	{
		var values = new List<float>();
		bool ended = false;
		TweenObject handed = null;
		var go = new GameObject("Target");
		// tweenValueTo hands its TweenObject to the last callback at once and sends rising values
		// up to 1 over 0.2 s. It then calls the end callback and removes the component.
		CoroutinePlayer.Instance.StartCoroutine(TweenObject.tweenValueTo(go, values.Add, () => ended = true, 0.2f,
			iTween.EaseType.linear, iTween.LoopType.none, t => handed = t));
		Assert.Same(go.GetComponent<TweenObject>(), handed);
		Engine.Run(0.4f);
		Assert.True(ended);
		Assert.Equal(1f, values.Last());
		Assert.Equal(values.OrderBy(v => v), values);
		Assert.True(go.GetComponent<TweenObject>() == null);
	}

	//------------------------------------------------------------------ input and UI

	/// <summary>Holds the key for a frame and reads whether the app code went down, then lets it go.</summary>
	static bool pressed(Jalrinex.JalrinexInput input, KeyCode key, Jalrinex.JalrinexConfigs.eInputAppCode code)
	{
		// update follows each frame so JalrinexInput sees the key held and then released, leaving
		// it up for the next call.
		Input.Hold(key); Engine.Frame(); input.update();
		bool down = input.isPressKey((int)code);
		Input.Release(key); Engine.Frame(); input.update();
		return down;
	}

	[Fact]
	public void KeyConfigLayoutsRegisterTheirKeysIntoJalrinexInput()
	{
		var input = new Jalrinex.JalrinexInput();
		var skip = Jalrinex.JalrinexConfigs.eInputAppCode.Skip;
		var keys = new KeyConfigManager();
		// Pattern 0 binds Skip to LeftControl but not S, and pattern 1 binds S. A KeyConfig set to
		// K then takes over. The JalrinexInput made first sees every change, so the bindings don't
		// live in that instance.
		keys.SetupConfigPattern(0);
		Assert.True(pressed(input, KeyCode.LeftControl, skip));
		Assert.False(pressed(input, KeyCode.S, skip));
		keys.SetupConfigPattern(1);
		Assert.True(pressed(input, KeyCode.S, skip));
		var mine = new KeyConfig();
		mine.SetKeyCode(skip, new[] { (int)KeyCode.K });
		mine.OverwriteInputConfig();
		Assert.True(pressed(input, KeyCode.K, skip));
	}

	[Fact]
	public void UGUITouchEventCallsBackPushRepeatHoldReleaseClickAndExit()
	{
		var calls = new List<string>();
		var go = new GameObject("Touch", typeof(RectTransform));
		UGUITouchEvent te = UGUILibs.attachClickEvent(go, (o, a) => calls.Add("click " + a));
		te.Arg = 7;
		te.OnPushCB = (o, a) => calls.Add("push");
		te.OnRepeatCB = (o, a) => calls.Add("repeat");
		te.OnHoldCB = (o, a) => calls.Add("hold");
		te.OnReleaseCB = (o, a) => calls.Add("release");
		te.OnExitCB = (o, a) => calls.Add("exit");
		// Press must call push and one repeat at once. Over the next 0.5 s hold is called 30 times
		// while repeat waits, and by 0.7 s repeats resume. Release is the last call, and time
		// passing afterwards adds nothing.
		EventSystem.Press(go);
		Assert.Equal(new[] { "push", "repeat" }, calls);
		Engine.Run(0.5f);
		Assert.Equal(30, calls.Count(c => c == "hold"));
		Assert.Equal(1, calls.Count(c => c == "repeat"));
		Engine.Run(0.2f);
		Assert.True(calls.Count(c => c == "repeat") > 1);
		EventSystem.Release(go);
		Assert.Equal("release", calls.Last());
		Engine.Run(0.1f);
		Assert.Equal("release", calls.Last());
		EventSystem.Click(go);
		Assert.Equal("click 7", calls.Last());
		te.OnPointerExit(null);
		Assert.Equal("exit", calls.Last());
	}

	[Fact]
	public void UGUIButtonRepeatsAndHoldsWhilePressed()
	{
		var calls = new List<string>();
		var root = new GameObject("Root", typeof(RectTransform));
		var btn = new GameObject("Btn", typeof(RectTransform), typeof(Image), typeof(UGUIButton));
		btn.transform.SetParent(root.transform, false);
		// Repeat and click callbacks are both attached to Btn with arg a. Both must work alongside
		// the hold and release set on the returned button.
		UGUIButton b = UGUILibs.attachButtonRepeatCB(root.transform, "Btn", "a", (o, a) => calls.Add("repeat " + a));
		UGUILibs.attachButtonCB(root.transform, "Btn", "a", (o, a) => calls.Add("click " + a));
		b.OnHoldCB = (o, a) => calls.Add("hold");
		b.OnReleaseCB = (o, a) => calls.Add("release");
		EventSystem.Press(btn);
		Engine.Run(0.5f);
		Assert.Equal(1, calls.Count(c => c == "repeat a"));
		Assert.Equal(30, calls.Count(c => c == "hold"));
		Engine.Run(0.2f);
		Assert.True(calls.Count(c => c == "repeat a") > 1);
		EventSystem.Release(btn);
		Assert.Equal("release", calls.Last());
		EventSystem.Click(btn);
		Assert.Equal("click a", calls.Last());
	}

	[Fact]
	public void UGUIInputFieldRetainTakesTheKeyboardsTextWhenDone()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		var edits = new List<string>();
		UGUIInputFieldRetain f = make<UGUIInputFieldRetain>(x =>
		{
			x.TextObj = part<Text>(x.gameObject, "Text");
			x.PlacehokderObj = part<Text>(x.gameObject, "Placeholder");
		});
		f.onEndEdit.AddListener(edits.Add);
		Engine.Frame();
		// At start the field is empty, so the placeholder shows and the text is hidden.
		Assert.True(f.PlacehokderObj.enabled && !f.TextObj.enabled);
		// Clicking opens a keyboard that the field keeps. Typing alone ends no edit. Only done
		// passes the text to onEndEdit and swaps the placeholder for the text.
		EventSystem.Click(f.gameObject);
		TouchScreenKeyboard kb = TouchScreenKeyboard.Last;
		Assert.Same(kb, f.keyboard);
		kb.text = "Card 1";
		Engine.Frame();
		Assert.Empty(edits);
		kb.done = true;
		Engine.Frame();
		Assert.Equal(new[] { "Card 1" }, edits);
		Assert.Equal("Card 1", f.text);
		Assert.True(f.TextObj.enabled && !f.PlacehokderObj.enabled);
	}

	[Fact]
	public void UGUILibsWiresControlsAnimatesAndConverts()
	{
		var got = new List<string>();
		var canvas = new GameObject("Canvas", typeof(Canvas));
		Toggle toggle = part<Toggle>(canvas, "Toggle");
		Slider slider = part<Slider>(canvas, "Slider");
		// Callbacks get the object, the arg and the new value. Setting isOn and value fires them
		// once each, in that order.
		UGUILibs.attachUpdateToggleCB(canvas.transform, "Toggle", 1, (o, a, on) => got.Add(o.name + a + on));
		UGUILibs.attachUpdateSliderCB(canvas.transform, "Slider", 2, (o, a, v) => got.Add(o.name + a + (v == 0.5f)));
		toggle.isOn = true;
		slider.value = 0.5f;
		Assert.Equal(new[] { "Toggle1True", "Slider2True" }, got);
		Assert.Same(canvas.GetComponent<Canvas>(), UGUILibs.getMyCanvas(toggle.transform));

		ToggleGroup tabs = part<ToggleGroup>(canvas, "Tabs");
		Toggle member(string name, bool on)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			go.transform.SetParent(tabs.transform, false);
			Toggle t = go.AddComponent<Toggle>();
			// The private group field is set while the toggle is inactive, so it joins the group
			// on activation without going through the group setter.
			typeof(Toggle).GetField("m_Group", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(t, tabs);
			t.isOn = on;
			go.SetActive(true);
			return t;
		}
		Toggle a = member("A", true), b = member("B", false);
		got.Clear();
		// Naming B turns B on and A off and reports A False, then B True, each with arg 3.
		UGUILibs.attachUpdateToggleGroupCB(tabs.transform, 3, (o, arg, on) => got.Add(o.name + arg + on), "B");
		Assert.True(b.isOn && !a.isOn);
		Assert.Equal(new[] { "A3False", "B3True" }, got);

		Text text = part<Text>(canvas, "Text");
		CanvasGroup group = canvas.AddComponent<CanvasGroup>();
		// Halfway through the 0.2 s runs, the text shows 1 to 5 of its 6 chars and alpha lies
		// between 0.2 and 0.8. After they end, both hold their final values.
		CoroutinePlayer.Instance.StartCoroutine(UGUILibs.animText(text, 0.2f, "Card 1"));
		CoroutinePlayer.Instance.StartCoroutine(UGUILibs.animCanvasGroupAlpha(group, 0.2f, 0f, 1f));
		Engine.Run(0.1f);
		Assert.InRange(text.text.Length, 1, 5);
		Assert.InRange(group.alpha, 0.2f, 0.8f);
		Engine.Run(0.2f);
		Assert.Equal("Card 1", text.text);
		Assert.Equal(1f, group.alpha);

		Camera cam = camera("Untagged", Vector3.zero);
		// Viewport x 0.75 is a quarter width right of centre, 0.25 × 1280 = 320. y 0.5 is the
		// centre, giving 0.
		Vector2 ui = UGUILibs.convWorldToUIPosition(cam.ViewportToWorldPoint(new Vector3(0.75f, 0.5f, 0)), cam, new Vector2(1280, 720));
		Assert.Equal(320f, ui.x, 3);
		Assert.Equal(0f, ui.y, 3);
	}

	[Fact]
	public void UGUILibsFindsTheTailOfPlainAndEmptyText()
	{
		var canvas = new GameObject("Canvas", typeof(Canvas));
		Text text = part<Text>(canvas, "Text");
		text.text = "Card 1\n1 < 2";
		// getTextTailPos must leave text containing a newline and < unchanged. An empty TMP text
		// returns its own transform position.
		UGUILibs.getTextTailPos(text);
		Assert.Equal("Card 1\n1 < 2", text.text);
		TMPro.TextMeshProUGUI tmp = part<TMPro.TextMeshProUGUI>(canvas, "Tmp");
		Assert.Equal(tmp.transform.position, UGUILibs.getTextTailPos(tmp));
	}

	/// <summary>A horizontal list 400 wide on the stand-in's screen, narrower than the base: the viewport shrinks.</summary>
	[Fact]
	public void UGUIScrollListFitsTheScreenOnceFromItsLeadingEdge()
	{
		var go = new GameObject("List", typeof(RectTransform));
		go.SetActive(false);
		// Direction and size are set while inactive, so the list starts with them.
		UGUIScrollList list = go.AddComponent<UGUIScrollList>();
		list.IsHorizontal = true;
		list.RectSize = new Vector2(400, 100);
		var rt = (RectTransform)go.transform;
		rt.sizeDelta = list.RectSize;
		go.SetActive(true);
		Engine.Frame();
		// After one frame the width is below 400, while anchored x minus half the width stays at
		// -200, so the leading (left) edge holds still.
		Assert.True(rt.sizeDelta.x < 400f);
		Assert.Equal(-200f, rt.anchoredPosition.x - rt.sizeDelta.x * 0.5f, 2);
		ScrollRect scroll = go.GetComponent<ScrollRect>();
		scroll.horizontalNormalizedPosition = 1f;
		// resetPosition scrolls back to the start, 0.
		list.resetPosition();
		Assert.Equal(0f, scroll.horizontalNormalizedPosition, 3);

		Vector2 size = rt.sizeDelta, at = rt.anchoredPosition;
		// Turning IsShowDebug on and running a frame must not resize or move the list again.
		list.IsShowDebug = true;
		Engine.Frame();
		Assert.Equal(size, rt.sizeDelta);
		Assert.Equal(at, rt.anchoredPosition);
	}

	[Fact]
	public void UGUIPanelSetsItsCanvasForTheMenuCamera()
	{
		Camera menu = camera("MenuCamera", Vector3.zero);
		// Priority becomes the canvas sortingOrder. The panel finds the MenuCamera, renders screen
		// space camera on layer UI, and uses the base resolution.
		UGUIPanel panel = make<UGUIPanel>(p => p.Priority = 5);
		Canvas canvas = panel.PanelCanvas;
		Assert.Equal(5, canvas.sortingOrder);
		Assert.Same(menu, canvas.worldCamera);
		Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
		Assert.Equal(LayerMask.NameToLayer("UI"), panel.gameObject.layer);
		Assert.Equal(Configs.BASE_RESOLUTION, panel.GetComponent<CanvasScaler>().referenceResolution);
		Camera world = camera("Untagged", Vector3.zero);
		// setCamera with another camera puts the panel under that camera and switches the canvas
		// to world space.
		panel.setCamera(world);
		Assert.Same(world.transform, panel.transform.parent);
		Assert.Equal(RenderMode.WorldSpace, canvas.renderMode);
		string got = null;
		panel.OnEventCB = m => got = m;
		panel.OnEvent("open");
		Assert.Equal("open", got);
	}

	//------------------------------------------------------------------ scene framework

	class Holder : LoadObjectsHolder
	{
		/// <summary>
		/// Exposes LoadObjectsHolder's protected load and instantiate for the tests.
		/// </summary>
		public int load(string name, bool cache = false) { return loadObject(name, typeof(GameObject), cache); }
		public GameObject inst(int key) { return instantiateObject(key); }
	}

	[Fact]
	public void LoadObjectsHolderLoadsOnceAndInstantiatesUnderItself()
	{
		Holder holder = new GameObject("Holder").AddComponent<Holder>();
		// The same path loads once and returns the same key, and a missing path gives -1. After
		// clearLoadedObject, the path loads under a new key.
		int key = holder.load("Prefabs/Menu/fade");
		Assert.Equal(key, holder.load("Prefabs/Menu/fade"));
		Assert.Equal(-1, holder.load("Prefabs/Menu/None"));
		GameObject made = holder.inst(key);
		Assert.Same(holder.transform, made.transform.parent);
		Assert.Equal("fade", made.name);
		Assert.True(holder.clearLoadedObject(key));
		Assert.Null(holder.getLoadedObject(key));
		Assert.NotEqual(key, holder.load("Prefabs/Menu/fade"));
	}

	[Fact]
	public void LoadObjectsHolderKeepsCachedObjectsWhenClearing()
	{
		Holder holder = new GameObject("Holder").AddComponent<Holder>();
		// cache true keeps fade through clearLoadedObjects, and reloading it returns the same key.
		// Uncached cardBase is dropped.
		int kept = holder.load("Prefabs/Menu/fade", true);
		int dropped = holder.load("Prefabs/Menu/Collection/cardBase");
		holder.clearLoadedObjects();
		Assert.NotNull(holder.getLoadedObject(kept));
		Assert.Equal(kept, holder.load("Prefabs/Menu/fade", true));
		Assert.Null(holder.getLoadedObject(dropped));
	}

	class Routines : RoutineBase
	{
		public readonly List<string> log = new List<string>();
		/// <summary>
		/// Logs the name of the routine current at the time endRoutine runs.
		/// </summary>
		public override void endRoutine() { log.Add("end " + nowRoutine); }
		IEnumerator routine_a() { while (true) { log.Add("a"); yield return null; } }
		IEnumerator routine_b() { log.Add("b"); yield break; }
	}

	[Fact]
	public void RoutineBaseRunsOneNamedRoutineAtATime()
	{
		Routines r = new GameObject("R").AddComponent<Routines>();
		// The expected log is "end " with no name before a starts, then "end a" when b replaces a,
		// then b. Once b runs, a adds no more entries.
		r.runRoutine("a");
		Engine.Run(0.05f);
		r.runRoutine("b");
		int a = r.log.Count(x => x == "a");
		Engine.Run(0.05f);
		Assert.Equal(a, r.log.Count(x => x == "a"));
		Assert.Equal(new[] { "end ", "end a", "b" }, r.log.Where(x => x != "a"));
	}

	class Sender : StateBase
	{
		protected override IEnumerator stateAction()
		{
			yield return null;
			// These sends come after one yield, so registerOutMsgCB, called before any frame runs,
			// is in place in time.
			sendMessage(new StateMessage("hello", 3));
			sendOutMessage(new StateMessage("out", null));
			// Setting this ends the state, so getState returns null afterwards and isEndState is
			// true.
			isActionEnd_ = true;
		}
	}
	class Receiver : StateBase
	{
		public StateMessage got;
		protected override IEnumerator stateAction() { while (true) yield return null; }
		/// <summary>
		/// Keeps only messages whose source is Sender, so no other state's message overwrites got.
		/// </summary>
		public override void onRecvMessage(StateMessage msg) { if (msg.srcState is Sender) got = msg; }
	}

	[Fact]
	public void StatesPassMessagesReportOutAndEnd()
	{
		StateSystem states = StateSystem.createInstance();
		states.runState(typeof(Receiver));
		states.runState(typeof(Sender));
		var outs = new List<string>();
		// Registered right after runState and before Engine.Run, so the out message sent after
		// Sender's first yield is caught.
		states.getState(typeof(Sender)).registerOutMsgCB(m => outs.Add(m.msgCode));
		var receiver = (Receiver)states.getState(typeof(Receiver));
		Engine.Run(0.1f);
		Assert.Equal("hello", receiver.got.msgCode);
		Assert.Equal(3, receiver.got.msgValue);
		Assert.Equal(new[] { "out" }, outs);
		Assert.Null(states.getState(typeof(Sender)));
		Assert.True(states.isEndState(typeof(Sender)));
		// Pausing and then running again resumes the same instance rather than making a new one.
		states.pauseState(typeof(Receiver));
		Assert.True(receiver.isPause());
		states.runState(typeof(Receiver));
		Assert.False(receiver.isPause());
	}

	class Ticker : StateBase
	{
		public int ticks;
		protected override IEnumerator stateAction() { while (true) { ticks++; yield return null; } }
		/// <summary>
		/// Sender's message also reaches Ticker, which stops itself inside this handler. Receiver
		/// must still get hello.
		/// </summary>
		public override void onRecvMessage(StateMessage msg) { StateSystem.Instance.stopState(typeof(Ticker)); }
	}

	[Fact]
	public void PausedStateActsAgainWhenRunAndAHandlerMayStopAState()
	{
		StateSystem states = StateSystem.createInstance();
		states.runState(typeof(Ticker));
		var ticker = (Ticker)states.getState(typeof(Ticker));
		states.pauseState(typeof(Ticker));
		states.runState(typeof(Ticker));
		// Ticks are counted after the resume. More ticks after 0.1 s show the paused state acts
		// again.
		int ticks = ticker.ticks;
		Engine.Run(0.1f);
		Assert.True(ticker.ticks > ticks, "ticks after the resume");

		states.runState(typeof(Receiver));
		states.runState(typeof(Sender));
		Engine.Run(0.1f);
		Assert.Null(states.getState(typeof(Ticker)));
		Assert.Equal("hello", ((Receiver)states.getState(typeof(Receiver))).got?.msgCode);
	}

	[Fact]
	public void StartNextSceneForceGoesToTheNextScene()
	{
		Run.Boot(SceneBase.eScene.Title);
		Run.Until(() => Run.Panel<Menu_Title>() != null && !SceneBase.IsTransitScene, 5f, "the title panel");
		// startNextSceneForce is a coroutine, so it runs on CoroutinePlayer. Prev must then record
		// Title.
		CoroutinePlayer.Instance.StartCoroutine(SceneBase.startNextSceneForce(SceneBase.eScene.Test, FadeSystem.eType.Global));
		Run.Until(() => Run.Panel<Menu_Test>() != null && !SceneBase.IsTransitScene, 5f, "the test menu");
		Assert.Equal("Scene_Test", SceneBase.NowScene.GetType().Name);
		Assert.Equal(SceneBase.eScene.Title, SceneBase.Prev);
	}

	[Fact]
	public void StartNextSceneForceStopsTheTransitionUnderWay()
	{
		Run.Boot(SceneBase.eScene.Title);
		Run.Until(() => Run.Panel<Menu_Title>() != null && !SceneBase.IsTransitScene, 5f, "the title panel");
		var loads = new List<string>();
		// Records each scene that awakes. The Collection change started a frame earlier must not
		// load, so only Scene_Test appears, and 1 s more shows no late Collection load.
		SceneBase.OnNextSceneAwake += () => loads.Add(SceneBase.NowScene.GetType().Name);
		SceneBase.startNextScene(SceneBase.eScene.Collection, FadeSystem.eType.Global);
		Engine.Frame();
		CoroutinePlayer.Instance.StartCoroutine(SceneBase.startNextSceneForce(SceneBase.eScene.Test, FadeSystem.eType.Global));
		Run.Until(() => Run.Panel<Menu_Test>() != null && !SceneBase.IsTransitScene, 5f, "the test menu");
		Engine.Run(1f);
		Assert.Equal(new[] { "Scene_Test" }, loads);
		Assert.Equal("Scene_Test", SceneBase.NowScene.GetType().Name);
		Assert.DoesNotContain(UnityEngine.Debug.Lines, l => l.StartsWith("[Exception]"));	// the left scene ended once
	}

	[Fact]
	public void FadeBindsUnderItsTargetOrTakesItsPositionAsAsked()
	{
		camera("MenuCamera", Vector3.zero);
		FadeSystem fades = new GameObject("FadeSystem").AddComponent<FadeSystem>();
		Transform fade = fades.getFade(FadeSystem.eType.Global).transform;
		Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
		a.localPosition = new Vector3(1, 2, 0);
		b.localPosition = new Vector3(3, 4, 0);
		// bindTrans puts the fade under A at local zero. bindTransNotParentSetting keeps the
		// parent. With false the position stays; with true the fade takes B's local position.
		fades.bindTrans(FadeSystem.eType.Global, a);
		Assert.Same(a, fade.parent);
		Assert.Equal(Vector3.zero, fade.localPosition);
		fades.bindTransNotParentSetting(FadeSystem.eType.Global, b, false);
		Assert.Same(a, fade.parent);
		Assert.Equal(Vector3.zero, fade.localPosition);
		fades.bindTransNotParentSetting(FadeSystem.eType.Global, b, true);
		Assert.Equal(b.localPosition, fade.localPosition);
	}

	[Fact]
	public void FadeOutOverAFadedScreenEndsAtOnce()
	{
		camera("MenuCamera", Vector3.zero);
		FadeSystem fades = new GameObject("FadeSystem").AddComponent<FadeSystem>();
		// faded leaves the screen fully faded. fadeOut over it must finish within one frame.
		fades.faded(FadeSystem.eType.Global);
		CoroutinePlayer.Instance.StartCoroutine(fades.fadeOut(FadeSystem.eType.Global));
		Engine.Frame();
		Assert.False(fades.isFade(FadeSystem.eType.Global));
	}

	//------------------------------------------------------------------ InfiniteScroll item controllers

	/// <summary>A card cell as the collection makes it: the shipped cardBase prefab under the parent.</summary>
	static Item card(Transform parent)
	{
		return UnityEngine.Object.Instantiate(Resources.Load<RectTransform>("Prefabs/Menu/Collection/cardBase"), parent, false).GetComponent<Item>();
	}
	static TMPro.TextMeshProUGUI label(Item i) { return i.transform.Find("No").GetComponent<TMPro.TextMeshProUGUI>(); }
	static string text(Item i) { return label(i).text; }

	/// <summary>A ScrollRect whose content has an InfiniteScroll (9 items 100 high) and the controller, after Start.</summary>
	static InfiniteScroll scroll<T>() where T : Component
	{
		var view = new GameObject("View", typeof(RectTransform), typeof(ScrollRect));
		var content = new GameObject("Content", typeof(RectTransform));
		content.SetActive(false);
		content.transform.SetParent(view.transform, false);
		InfiniteScroll s = content.AddComponent<InfiniteScroll>();
		// The prototype is a real card cell. The controller is added while the content is
		// inactive, so it and InfiniteScroll start together on activation.
		s.itemPrototype = (RectTransform)card(content.transform).transform;
		content.AddComponent<T>();
		content.SetActive(true);
		Engine.Frame();
		return s;
	}
	/// <summary>
	/// Runs a frame after moving so the scroll can react to the new position.
	/// </summary>
	static void scrollTo(InfiniteScroll s, float y) { ((RectTransform)s.transform).anchoredPosition = new Vector2(0, y); Engine.Frame(); }

	[Fact]
	public void ItemControllersFillTheScrollsItemsAndLimitTheRange()
	{
		InfiniteScroll inf = scroll<ItemControllerInfinite>();
		Item[] items = inf.GetComponentsInChildren<Item>();
		Assert.Equal(9, items.Length);
		Assert.All(items, i => Assert.Equal("No.00001", text(i)));
		Assert.Equal(ScrollRect.MovementType.Unrestricted, inf.GetComponentInParent<ScrollRect>().movementType);
		// Labels are cleared, then the content moves 200, two rows of 100. Only the two cells
		// recycled by the move are refilled.
		foreach (Item i in items) label(i).text = "";
		scrollTo(inf, 200);
		Assert.Equal(2, items.Count(i => text(i) == "No.00001"));

		InfiniteScroll lim = scroll<ItemControllerLimited>();
		// Limited sizes the content 1600 high and scrolls elastically. At 1000, the remaining 600
		// to the end leaves room for 6 rows of 100, so 6 cells stay. Back at 0, all 9 return.
		Assert.Equal(1600f, ((RectTransform)lim.transform).sizeDelta.y);
		Assert.Equal(ScrollRect.MovementType.Elastic, lim.GetComponentInParent<ScrollRect>().movementType);
		scrollTo(lim, 1000);
		Assert.Equal(6, lim.GetComponentsInChildren<Item>().Length);
		scrollTo(lim, 0);
		Assert.Equal(9, lim.GetComponentsInChildren<Item>().Length);

		InfiniteScroll loop = scroll<ItemControllerLoop>();
		// Loop moves without restriction and fills every cell.
		Assert.Equal(ScrollRect.MovementType.Unrestricted, loop.GetComponentInParent<ScrollRect>().movementType);
		Assert.All(loop.GetComponentsInChildren<Item>(), i => Assert.Equal("No.00001", text(i)));
	}
}
