/*
 * Drives the Jalrinex script engine end to end. Most tests boot the Title scene, load a script
 * string into the JalrinexSystem singleton, run it, and then watch the routine's state, its text
 * actors and its variables while frames advance. The helpers share the static rname, which holds
 * the name of the routine started last, so routine(), text() and var() need a prior start or play.
 * Waits are polled with Run.Until under time limits, and a Return tap advances a page. The final
 * block drives JalrinexInput directly: each test builds a fresh input on a reset Engine and calls
 * update once per frame.
 */
using Jalrinex;
using UnityEngine;
using Xunit;

/// <summary>The Jalrinex script engine through the application Main creates: flow, text, selector, images, sound, input, save.</summary>
public class JalrinexTests
{
	/// <summary>
	/// Set by each start to the name sys.run returned. Because it is static, every test overwrites
	/// it.
	/// </summary>
	static string rname;
	static JalrinexSystem sys { get { return JalrinexSystem.Instance(); } }
	/// <summary>
	/// Looks the routine up by name on every call. It therefore turns null once the routine has
	/// ended or been released, which several asserts rely on.
	/// </summary>
	static JalrinexRoutine routine() { return sys.getRoutine(rname); }

	/// <summary>Boots Title and lets it settle (its BGM playing, input given back), as a script caller finds it.</summary>
	static void boot()
	{
		Run.Boot(SceneBase.eScene.Title);
		// Gives up after 10 s. Clearing Debug.Lines afterwards means that later searches for
		// "[Exception]" or parser messages see only what the script logged.
		Run.Until(() => Run.Panel<Menu_Title>() != null && !SceneBase.IsTransitScene && Sound.Instance.isPlayingBGM("bgm_001"), 10f, "Title with its BGM");
		UnityEngine.Debug.Lines.Clear();
	}

	/// <summary>Loads and runs the script as a caller of the engine does.</summary>
	static void start(string script, string name = "t") { rname = sys.run(sys.load(script, name)); }

	static void play(string script) { boot(); start(script); }

	/// <summary>
	/// Returns null while the routine has no actor of that name, or when the actor is not a text
	/// actor. Callers can therefore poll for the actor to appear.
	/// </summary>
	static string text(string actor = JalrinexNovelManager.MAIN_TEXT_ACTOR_NAME)
	{
		var a = JalrinexActorManager.Instance().getActor(routine(), actor) as JalrinexTextActor;
		return a == null ? null : a.label.text;
	}

	/// <summary>
	/// Removes everything between angle brackets, so colour tags do not affect comparisons. For
	/// example, "A\nB&lt;color=#dc143cff&gt;C&lt;/color&gt;" becomes "A\nBC", while a lone "&lt;"
	/// with no closing "&gt;" is kept.
	/// </summary>
	static string plain() { return text() == null ? null : System.Text.RegularExpressions.Regex.Replace(text(), "<[^>]*>", ""); }

	static string var(string name) { return show(routine().getVariable(name)); }
	/// <summary>
	/// Gives the type and value together, such as "Int:13", so one assert checks both. Returns null
	/// when the variable is not visible in the routine's scope.
	/// </summary>
	static string show(JalrinexVariable v) { return v == null ? null : (eJalrinexVariableType)v.type + ":" + v.toString(); }

	/// <summary>Held at a page/button wait (a call's wait for its child reads the same) showing this text, tags aside.</summary>
	static void untilWaitShows(string shown)
	{
		// Both the WAIT_EXTEND state and the tag-stripped text must hold at the same moment,
		// within 3 s.
		Run.Until(() => routine() != null && routine().getRoutineState() == JalrinexRoutine.eState.WAIT_EXTEND && plain() == shown, 3f, "a wait showing " + shown);
	}

	static void next()
	{
		Input.Tap(KeyCode.Return);
		// Runs 0.1 s so the engine reads the tap before the next check.
		Engine.Run(0.1f);
	}

	[Fact]
	public void SampleFromTheTableShowsTextCharByCharHoldsAtThePageAndJumps()
	{
		boot();
		string ended = null;
		sys.setEndScriptCB(n => ended = n);
		JalrinexResourceManager.Instance().loadRequestNoSync("sample");
		start(JalrinexResourceManager.Instance().getResource("sample").res as string, "sample");

		// Text is typed one character at a time, so the first non-empty read is the single "S".
		Run.Until(() => !string.IsNullOrEmpty(text()), 1f, "the first character");
		Assert.Equal("S", text());
		untilWaitShows("Sample");
		// Another 0.5 s at the wait leaves the page unchanged, which shows it is held rather than
		// continuing.
		Engine.Run(0.5f);
		Assert.Equal("Sample", text());

		next();
		untilWaitShows("End");
		next();
		Run.Until(() => ended == "sample", 1f, "the end callback");
		// The routine is gone by the time the end callback has fired with the script's name.
		Assert.Null(routine());
	}

	[Fact]
	public void FlowLoopsBranchesJumpsAndKeepsVariablesInTheirScopes()
	{
		boot();
		sys.setGlobalVariable("g", "7");
		start(@"[v,i,=,0]
[lb,loop][v,i,+,1]
[if,i,<,3][jmp,loop][elif,i,==,3][v,hit,=,yes][else][v,hit,=,no][endif]
[ifj,i,==,3,over]NG[lb,over]
[v,f,=,1.5][v,f,*,2][v,s,=,a][v,s,+,b][v,g,+,1]
[call,sub][ccall,co,c1][wt,0.2]
Done[p][exit]
[lb,sub][v,i,+,10][v,own,=,1][return]
[lb,co][v,x,=,5][return]");
		untilWaitShows("Done");

		// The loop raises i to 3, and the called sub then adds 10, giving 13.
		Assert.Equal("Int:13", var("i"));
		// The elif branch stored "yes", which reads back as a Bool true.
		Assert.Equal("Bool:true", var("hit"));
		// 1.5 times 2 is stored as a Float and prints as 3.
		Assert.Equal("Float:3", var("f"));
		Assert.Equal("String:ab", var("s"));
		// No local g exists, so [v,g,+,1] reaches the global set to 7, making it 8.
		Assert.Equal("Int:8", show(sys.getGlobalVariable("g")));
		// Variables set inside the called sub and inside the coroutine are not visible to the
		// caller afterwards.
		Assert.Null(var("own"));
		Assert.Null(var("x"));
		// The coroutine run as c1 has already ended within the [wt,0.2].
		Assert.Null(sys.getRoutine("c1"));
	}

	[Fact]
	public void AnInnerIfEndingAtTheOuterElseSkipsTheOuterElse()
	{
		// The first [else] belongs to the inner if. The outer if is taken, so the outer else's B
		// is skipped and only "AC" shows.
		play("[if,1,==,1][if,1,==,1]A[else]X[endif][else]B[endif]C[p]");
		untilWaitShows("AC");
	}

	[Fact]
	public void TwoRunsOfAScriptAreTwoRoutinesAndReleasingTheScriptEndsBoth()
	{
		boot();
		int id = sys.load("[wt,5]", "w");
		// Both runs use one loaded script id, and each returns its own routine name.
		string first = sys.run(id), second = sys.run(id);
		// releaseRoutine ends only the named routine.
		sys.releaseRoutine(second);
		Assert.NotNull(sys.getRoutine(first));
		Assert.Null(sys.getRoutine(second));

		string third = sys.run(id);
		// release by script id ends every routine still running that script.
		sys.release(id);
		Assert.Null(sys.getRoutine(first));
		Assert.Null(sys.getRoutine(third));
	}

	[Fact]
	public void ACoroutineCalledInAScriptRunsAndStopsUnderItsName()
	{
		// Runs from a table so [sccall,t,...] can find script t by its table name. The [wt,5]
		// keeps the coroutine alive until [stop,c2].
		playFromTable("[sccall,t,co,c2]A[p][stop,c2]B[p][exit][lb,co][wt,5][return]");
		untilWaitShows("A");
		Assert.NotNull(sys.getRoutine("c2"));
		next();
		untilWaitShows("B");
		Assert.Null(sys.getRoutine("c2"));
	}

	[Fact]
	public void TextTagsAndButtonWaitsFollowTheNextKey()
	{
		// Expected flow: [b] holds at a button wait before D, [bn] adds a line break after its
		// wait, [cl] clears the page, and [t,SUB] sends "sub" to a separate actor named SUB.
		play("[spd,0.01]A[n]B[c,1]C[c,d][b]D[bn]E[p][cl][t,SUB]sub[t]F[p]");
		Run.Until(() => routine().getRoutineState() == JalrinexRoutine.eState.WAIT_EXTEND, 2f, "the button wait");
		// The coloured C keeps its colour tag in the raw label text.
		Assert.StartsWith("A\nB<color=#dc143cff>C</color>", text());
		Engine.Run(0.3f);
		// The wait holds even after 0.3 s, so D is not typed.
		Assert.DoesNotContain("D", text());

		next();
		untilWaitShows("A\nBCD");
		next();
		untilWaitShows("A\nBCD\nE");
		next();
		untilWaitShows("F");
		Assert.Equal("sub", text("SUB"));
	}

	[Fact]
	public void AStrayAngleBracketIsShownAsText()
	{
		// "1<2" has no closing bracket and "3>4" has no opening one, so both are shown as written,
		// and no exception is logged.
		play("1<2[p]3>4[c,1]5[p]");
		untilWaitShows("1<2");
		next();
		untilWaitShows("3>45");
		Assert.DoesNotContain(UnityEngine.Debug.Lines, l => l.StartsWith("[Exception]"));
	}

	[Fact]
	public void SelectorJumpsToTheChosenLabel()
	{
		play("[sels,ch][sel,Left,left][sel,Right,right][sele][lb,left]L[p][exit][lb,right]R[p]");
		// Waits until both options are listed in the selector actor "ch".
		Run.Until(() => text("ch") != null && text("ch").Contains("Right"), 2f, "the selector");
		// The first option starts out marked with "> ".
		Assert.StartsWith("> Left", text("ch"));
		// DownArrow moves the marker to Right, and Return then jumps to the label right.
		Input.Tap(KeyCode.DownArrow);
		Engine.Run(0.1f);
		Assert.Contains("> Right", text("ch"));
		next();
		untilWaitShows("R");
	}

	[Fact]
	public void ImageActorShowsATableTextureAndAnimatesOverTime()
	{
		// The 0.8 s wait outlasts the 0.5 s move and the 0.5 s colour change. [del,pic] then
		// removes the actor, and the [p] wait shows empty text.
		play("[im,pic,cover][at,pic,100,200,0.5][ac,pic,255,0,0,128,0.5][wt,0.8][del,pic][p]");
		Run.Until(() => JalrinexActorManager.Instance().getActor(routine(), "pic") != null, 1f, "the image actor");
		var pic = (Jalrinex2DActor)JalrinexActorManager.Instance().getActor(routine(), "pic");
		Assert.NotNull(pic.getUnityPanelGameObject());
		// The x position is still below 100 just after creation, so the move is tweened rather
		// than immediate.
		Assert.True(pic.getX() < 100, "moved at once");
		Run.Until(() => pic.getX() == 100, 1f, "the move's end");
		Engine.Run(0.1f);
		// After the move, x and y hold exactly the target point.
		Assert.Equal(new[] { 100, 200 }, new[] { pic.getX(), pic.getY() });
		Assert.Equal(new byte[] { 255, 0, 0, 128 }, pic.getColor());
		untilWaitShows("");
		Assert.Null(JalrinexActorManager.Instance().getActor(routine(), "pic"));
	}

	[Fact]
	public void RotateCommandsTurnImageAndTextToTheGivenAngle()
	{
		play("[im,pic,cover][ar,pic,90,0.3]A[ar," + JalrinexNovelManager.MAIN_TEXT_ACTOR_NAME + ",45,0.3][wt,0.5][p]");
		untilWaitShows("A");
		var pic = (Jalrinex2DActor)JalrinexActorManager.Instance().getActor(routine(), "pic");
		var label = (JalrinexTextActor)JalrinexActorManager.Instance().getActor(routine(), JalrinexNovelManager.MAIN_TEXT_ACTOR_NAME);
		Assert.Equal(new[] { 90, 45 }, new[] { pic.getRotateZ(), label.getRotateZ() });
		// Checks the Unity transform of the child named "pic" under the actor's panel object as
		// well as the actor's own value.
		Assert.Equal(90, System.Math.Round(pic.getUnityPanelGameObject().transform.Find("pic").localEulerAngles.z));
		Assert.Equal(45, System.Math.Round(label.label.rectTransform.localEulerAngles.z));
	}

	[Fact]
	public void AnEndedScriptReleasesEveryActorItMade()
	{
		play("[im,a,cover][im,b,cover][wt,0.2]");
		Run.Until(() => routine() == null, 1f, "the end of the script");
		// No actor is left under tag 0 once the routine has ended.
		Assert.Empty(JalrinexActorManager.Instance().findTagActors(0));
	}

	[Fact]
	public void WithoutTheResourceTableImagesAndSoundsAreSkippedAndTheScriptRuns()
	{
		boot();
		// Destroying the resource manager before start leaves [im] and [snd_se] nothing to load.
		// The image actor is then not created, yet the text still reaches its wait.
		JalrinexResourceManager.Instance().destroy();
		start("[im,pic,cover][snd_se,se_0001]A[p]");
		untilWaitShows("A");
		Assert.Null(JalrinexActorManager.Instance().getActor(routine(), "pic"));
		Assert.DoesNotContain(UnityEngine.Debug.Lines, l => l.StartsWith("[Exception]"));
	}

	[Fact]
	public void SoundCommandsReachTheGamesSound()
	{
		// The second [p] separates [snd_bgm_stop] from the checks made during the first page.
		play("[snd_bgm,bgm_002][snd_se,se_0001][p][snd_bgm_stop][p]");
		untilWaitShows("");
		Assert.True(Sound.Instance.isPlayingBGM("bgm_002"));
		Assert.True(Sound.Instance.isPlayingSE("se_0001"));
		next();
		Run.Until(() => !Sound.Instance.isPlayingBGM("bgm_002"), 1f, "the BGM to stop");
	}

	/// <summary>
	/// Reads the volume of the BGMClip slot whose clip has the given name.
	/// </summary>
	static float bgmVolume(string name) { return System.Array.Find(Sound.Instance.BGMClip, s => s.clip != null && s.clip.name == name).volume; }

	[Fact]
	public void ACrossFadeStartsTheNewBGMSilentAndFadesItIn()
	{
		// The fade takes 0.5 s after a wait of the fade time and the cross-fade wait (1 s).
		play("[snd_bgm,bgm_002][wt,1.5][snd_bgm,bgm_001,0.5][p]");
		untilWaitShows("");
		Engine.Run(0.2f);
		// 0.2 s into the page wait, bgm_001 is already playing, but at volume 0.
		Assert.True(Sound.Instance.isPlayingBGM("bgm_001"));
		Assert.Equal(0f, bgmVolume("bgm_001"));
		Run.Until(() => bgmVolume("bgm_001") > 0, 2f, "the fade-in");
		// The full volume is taken from Sound at a scale of 1. The fade must pass through a value
		// strictly below it before reaching it.
		float full = Sound.Instance.getBGMVolume("bgm_001", 1f);
		Assert.True(bgmVolume("bgm_001") < full, "fades in");
		Run.Until(() => bgmVolume("bgm_001") == full, 1f, "the end of the fade-in");
		Engine.Run(1f);
		Assert.True(Sound.Instance.isPlayingBGM("bgm_001"));
	}

	[Fact]
	public void InputCommandTurnsTheNextKeyOffAndOn()
	{
		// [input,0] disables the next key, and the coroutine c turns it back on after 0.6 s and
		// then returns.
		play("[ccall,on,c][input,0]A[p]B[p][exit][lb,on][wt,0.6][input,1][return]");
		untilWaitShows("A");
		next();
		Engine.Run(0.1f);
		// The Return tap while input is off does not advance, so the page stays on "A".
		Assert.Equal("A", text());
		Run.Until(() => sys.getRoutine("c") == null, 1f, "input,1");
		next();
		untilWaitShows("B");
	}

	[Fact]
	public void SaveMidScriptRestoresToTheSamePlace()
	{
		boot();
		JalrinexResourceManager.Instance().loadRequestNoSync("sample");
		start(JalrinexResourceManager.Instance().getResource("sample").res as string, "sample");
		untilWaitShows("Sample");
		next();
		// "E" is the first character of the second page, so the save is taken mid-typing.
		Run.Until(() => text() == "E", 1f, "the second page's first character");
		sys.setGlobalVariable("gv", "7");
		string save = sys.saveNormalizeData();
		int index = routine().getCurrentIndex();
		// Changed after the save, so the restore must bring back 7.
		sys.setGlobalVariable("gv", "9");
		untilWaitShows("End");

		sys.loadNormalizeData(save);
		// The restore puts back the command index, the partly typed text and the global variable
		// together.
		Assert.Equal(index, routine().getCurrentIndex());
		Assert.Equal("E", text());
		Assert.Equal("Int:7", show(sys.getGlobalVariable("gv")));
		untilWaitShows("End");
	}

	/// <summary>
	/// n counts 1 to 4 and sum collects 1+2+3+4 = 10. After the Hello page, only the sum==10 branch
	/// runs, so the next page reads "TenSum".
	/// </summary>
	const string IF_SCRIPT = "[v,n,=,0][v,sum,=,0][lb,loop][v,n,+,1][v,sum,+,n][if,n,<,4][jmp,loop][endif]Hello[p][if,sum,==,10]Ten[elif,sum,==,6]Six[else]Other[endif]Sum[p]Bye[p]";

	/// <summary>Runs the script from a table of its own, as a restore reloads a routine's script by its table name.</summary>
	static void playFromTable(string script)
	{
		boot();
		string dir = Application.persistentDataPath;
		// Writes the script to t.txt. fat.txt is a table with a script section that maps name t to
		// that path without its extension.
		System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "t.txt"), script);
		System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "fat.txt"), "script\n{\nt," + System.IO.Path.Combine(dir, "t") + "\n}\n");
		// initialize reads the table so that "t" can be loaded by name, the same way a restore
		// reloads a routine's script.
		JalrinexResourceManager.Instance().initialize(System.IO.Path.Combine(dir, "fat.txt"));
		JalrinexResourceManager.Instance().loadRequestNoSync("t");
		// Started under the default name "t", which matches the table entry.
		start(JalrinexResourceManager.Instance().getResource("t").res as string);
	}

	[Fact]
	public void SaveAtAPageWaitRestoresTheWaitThatNextResumes()
	{
		playFromTable(IF_SCRIPT);
		untilWaitShows("Hello");
		string save = sys.saveNormalizeData();
		next();
		// The routine has moved on to "T" before the restore, so the restore must go back to it.
		Run.Until(() => plain() == "T", 1f, "the next page's first character");

		sys.loadNormalizeData(save);
		string ended = null;
		// The end callback is set after the restore, so only the restored routine's end is
		// counted.
		sys.setEndScriptCB(n => ended = n);
		untilWaitShows("Hello");
		next();
		untilWaitShows("TenSum");
		next();
		untilWaitShows("Bye");
		next();
		Run.Until(() => ended == "t", 1f, "the end callback");
	}

	[Fact]
	public void SaveInsideATakenIfSkipsTheRestOfTheChainAfterTheRestore()
	{
		playFromTable(IF_SCRIPT);
		untilWaitShows("Hello");
		next();
		// The save is taken while "Te" is being typed inside the taken branch.
		Run.Until(() => plain() == "Te", 1f, "the taken branch's text");
		sys.loadNormalizeData(sys.saveNormalizeData());
		// After the restore the text runs on to "TenSum", so the elif and else branches are still
		// skipped.
		untilWaitShows("TenSum");
	}

	[Fact]
	public void ARestoreLeavesOutARoutineWhoseScriptNoLongerLoads()
	{
		playFromTable("A[p]B[p]");
		untilWaitShows("A");
		string save = sys.saveNormalizeData();
		string dir = Application.persistentDataPath;
		// Points t at a path where no file was written, so the saved routine's script cannot load.
		System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "fat.txt"), "script\n{\nt," + System.IO.Path.Combine(dir, "gone") + "\n}\n");
		JalrinexResourceManager.Instance().initialize(System.IO.Path.Combine(dir, "fat.txt"));

		sys.loadNormalizeData(save);
		Engine.Run(0.3f);
		Assert.Null(routine());
		Assert.DoesNotContain(UnityEngine.Debug.Lines, l => l.StartsWith("[Exception]"));
	}

	[Fact]
	public void SaveFileOverwritesAnEarlierSave()
	{
		// A fresh GUID keeps the temporary file name unique to this run.
		string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jalrinex-save-" + System.Guid.NewGuid().ToString("N"));
		JalrinexLibs.saveFile(path, new byte[] { 1, 2 });
		JalrinexLibs.saveFile(path, new byte[] { 3 });
		// The second, shorter write replaces the whole file, with none of the first write's bytes
		// left over.
		Assert.Equal(new byte[] { 3 }, JalrinexLibs.loadFile(path));
		System.IO.File.Delete(path);
	}

	[Theory]
	[InlineData("A[foo,1]B", "invalid command : foo")]
	[InlineData("AB[p", "invalid command :  :")]
	public void ParserErrorsAreLoggedAndTheScriptRunsToItsEnd(string script, string log)
	{
		boot();
		string ended = null;
		sys.setEndScriptCB(n => ended = n);
		start(script, "bad");
		// Despite the error, the script still reaches its end callback.
		Run.Until(() => ended == "bad", 2f, "the end of the script");
		Assert.Contains(UnityEngine.Debug.Lines, l => l.Contains(log));
		Assert.DoesNotContain(UnityEngine.Debug.Lines, l => l.StartsWith("[Exception]"));
	}

	//------------------------------------------------------------------ JalrinexInput's buffers, one update a frame

	/// <summary>A fresh input on the default key configs, in a fresh stand-in world.</summary>
	static JalrinexInput freshInput()
	{
		// Engine.Reset clears earlier engine state, and RealTime is turned off before the input is
		// built.
		Engine.Reset();
		Engine.RealTime = false;
		var input = new JalrinexInput();
		input.registerConfigs(JalrinexConfigs.DEFAULT_INPUT_CONFIGS, JalrinexConfigs.DEFAULT_INPUT_CONFIGS.Length);
		return input;
	}

	static void tick(JalrinexInput input, int frames = 1)
	{
		// Each frame advances the Engine first and then calls update once, so update reads that
		// frame's input.
		for (int i = 0; i < frames; ++i) { Engine.Frame(); input.update(); }
	}

	// The screen point (100, 1036) is (120, 100) in base-resolution points from the top left.
	static readonly Vector2 inRect = new Vector2(100, 1036);
	/// <summary>
	/// A 20 by 20 rect from (110, 90), which contains the point (120, 100) named above.
	/// </summary>
	const int rx = 110, ry = 90, rw = 20, rh = 20;

	static Touch finger(int id, Vector2 position, TouchPhase phase) { return new Touch { fingerId = id, position = position, phase = phase }; }

	[Fact]
	public void StickTiltPressesOnlyItsOwnDirectionAndAStickAtRestNothing()
	{
		var input = freshInput();
		// With these configs, a horizontal value of +1 presses Left and leaves the other
		// directions alone.
		Input.SetAxis("LeftStick_Horizontal", 1f);
		tick(input);
		Assert.True(input.isPressKey((int)JalrinexConfigs.eInputAppCode.Left));
		Assert.False(input.isPushKey((int)JalrinexConfigs.eInputAppCode.Down));
		Input.SetAxis("LeftStick_Horizontal", 0f);
		tick(input);
		// Setting the axis back to 0 reads as a release of Left on the next update.
		Assert.True(input.isReleaseKey((int)JalrinexConfigs.eInputAppCode.Left));
		Assert.False(input.isPushKey((int)JalrinexConfigs.eInputAppCode.Up));
		// Up and right, at about 45.5 degrees, between the up and right ranges.
		Input.SetAxis("LeftStick_Horizontal", -0.713f);
		Input.SetAxis("LeftStick_Vertical", 0.701f);
		tick(input);
		Assert.False(input.isPushKey((int)JalrinexConfigs.eInputAppCode.Left));
	}

	[Fact]
	public void HoldAndRepeatReadTheLatestFramesOfAKeyAndATouch()
	{
		var input = freshInput();
		int ok = (int)JalrinexConfigs.eInputAppCode.OK;
		Input.mousePosition = inRect;
		// The held mouse button at the in-rect point is read both as a touch and as the OK key.
		Input.Hold(KeyCode.Mouse0);
		tick(input, JalrinexConfigs.TOUCH_HOLD_FRAME);
		Assert.True(input.isTouchPushRect(rx, ry, rw, rh));
		// The frame counts are differences, so the running total equals KEY_HOLD_FRAME here and
		// KEY_REPEAT_FRAME below.
		tick(input, JalrinexConfigs.KEY_HOLD_FRAME - JalrinexConfigs.TOUCH_HOLD_FRAME);
		Assert.True(input.isHoldKey(ok));
		tick(input, JalrinexConfigs.KEY_REPEAT_FRAME - JalrinexConfigs.KEY_HOLD_FRAME);
		Assert.True(input.isRepeatKey(ok));
		Input.Release(KeyCode.Mouse0);
		tick(input);
		// One frame after release, both hold and touch push read false.
		Assert.False(input.isHoldKey(ok));
		Assert.False(input.isTouchPushRect(rx, ry, rw, rh));
	}

	[Fact]
	public void ASecondFingerInsideTheRectPressesItInBaseResolutionPoints()
	{
		var input = freshInput();
		// Only the second finger lies inside the rect, and that is enough for a press.
		Input.SetTouches(finger(0, new Vector2(500, 100), TouchPhase.Began), finger(1, inRect, TouchPhase.Began));
		tick(input);
		Assert.True(input.isTouchPressRect(rx, ry, rw, rh));
	}

	[Fact]
	public void TouchRectsCountOnlyTheTouchesOfTheirOwnFrame()
	{
		// A tap's last frame (the touch ended, the button up) lands on the slot of a tap eight updates before.
		var input = freshInput();
		Input.Click(new Vector2(500, 100));
		tick(input, JalrinexConfigs.TOUCH_BUFFER_SIZE - 1);
		Input.Click(inRect);
		tick(input, 2);
		Assert.True(input.isTouchReleaseRect(rx, ry, rw, rh));
		// Fingers held while input is disabled are not read.
		for (int i = 0; i < JalrinexConfigs.TOUCH_BUFFER_SIZE; ++i)
		{
			Input.SetTouches(finger(0, new Vector2(500, 100), TouchPhase.Moved), finger(1, inRect, TouchPhase.Moved));
			tick(input);
		}
		Assert.True(input.isTouchPushRect(rx, ry, rw, rh));
		// Once disabled, the next update does not read the held fingers, so push turns false.
		input.setEnable(false);
		Input.SetTouches(finger(0, new Vector2(500, 100), TouchPhase.Moved), finger(1, inRect, TouchPhase.Moved));
		tick(input);
		Assert.False(input.isTouchPushRect(rx, ry, rw, rh));
	}

	[Fact]
	public void MouseAndWheelGettersReadTheLatestFrame()
	{
		var input = freshInput();
		Input.mousePosition = new Vector3(12, 34);
		Input.SetAxis("Mouse X", 0.5f);
		Input.SetAxis("Mouse ScrollWheel", 0.1f);
		tick(input);
		Assert.Equal(new[] { 12f, 34f }, input.getMousePosition());
		Assert.Equal(0.5f, input.getMouseMove()[0]);
		// A wheel value of 0.1 reads back as 1000.
		Assert.Equal((short)1000, input.getWheelPower());
	}
}
