/*
 * Drives the gesture pad the way a player would and checks the results. Pointer drags built from
 * per-symbol point templates go into GestureRecognizerViewModel, and frames of the test host let
 * the pad accept each symbol and later apply the finished code. The asserts read the masked code
 * text, the player's energy, money and fleet, and the console line. Each test begins with Start,
 * and the drawing helpers depend on TestGame's frame timing.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Game;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ViewModel;
using Xunit;

public class GestureTests
{
	/// <summary>
	/// Created in Start; every helper below sends its events to this one pad, so Start must run
	/// first.
	/// </summary>
	GestureRecognizerViewModel _pad;
	Text _code, _console;

	/// <summary>A fresh game with the gesture pad, its code text and the console, as the scene holds them.</summary>
	void Start()
	{
		TestGame.Start();
		var console = new GameObject("Console").AddComponent<Console>();
		// The console's line is kept so tests can read the message that a granted code prints.
		console.Text = _console = new GameObject("Line").AddComponent<Text>();
		_pad = new GameObject("Pad").AddComponent<GestureRecognizerViewModel>();
		_pad.Text = _code = new GameObject("Code").AddComponent<Text>();
		TestGame.Frames(1);
	}

	/// <summary>Drags through the points (y up, as the screen gives them), then pauses past the character delay.</summary>
	void Draw(params Vector2[] points)
	{
		// Begin, drag and end all go to the same pad; a one-point array gives a begin and an end
		// at one spot with no drag between them.
		_pad.OnBeginDrag(new PointerEventData(null) { position = points[0] });
		foreach (var point in points.Skip(1))
			_pad.OnDrag(new PointerEventData(null) { position = point });
		_pad.OnEndDrag(new PointerEventData(null) { position = points.Last() });
		// Thirty 0.02 s frames are 0.6 s of game time, after which the symbol is expected in the
		// code text.
		TestGame.Frames(30);
	}

	/// <summary>Draws each symbol as its template shows it (y down), larger, elsewhere and a little shaky.</summary>
	void Write(string code)
	{
		// Each template point becomes x = 200 + 3X + (i % 3) * 4 and y = 900 − 3Y; point 4 at X
		// 10, Y 20 gives (234, 840). The y flip turns the template's downward axis into screen y,
		// and the cycling 0/4/8 pixel offset adds the shake.
		foreach (var symbol in code)
			Draw(XElement.Load(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Symbols", symbol + ".xml"))
				.Descendants("Point").Select((p, i) => new Vector2(200 + 3 * (float)p.Attribute("X") + i % 3 * 4, 900 - 3 * (float)p.Attribute("Y"))).ToArray());
	}

	/// <summary>
	/// Six frames of one second each, enough for the asserts that follow to see the code applied
	/// and the text cleared.
	/// </summary>
	void Submit() => TestGame.Frames(6, 1);

	[Fact]
	public void SymbolsPastTheCharacterDelayJoinTheCodeAndABadOneIsDropped()
	{
		Start();
		var energy = Data.Player.Energy.Value;
		Write("836");
		Assert.Equal("***", _code.text);
		// A zigzag that matches no template; the unchanged text shows it is dropped without ending
		// the code.
		Draw(new Vector2(0, 0), new Vector2(20, 30), new Vector2(40, 0), new Vector2(60, 30), new Vector2(80, 0), new Vector2(100, 30));
		Assert.Equal("***", _code.text);
		Write("15");
		Assert.Equal("*****", _code.text);
		Submit();
		Assert.Equal(energy + 100, Data.Player.Energy.Value);
		Assert.Equal("", _code.text);
	}

	[Fact]
	public void ACodeLongerThanTenSymbolsRestartsFromTheNextOne()
	{
		Start();
		var energy = Data.Player.Energy.Value;
		// After eleven symbols the next one, 8, is left alone in the code.
		Write("11111111111");
		Write("8");
		Assert.Equal("*", _code.text);
		Write("3615");
		Submit();
		Assert.Equal(energy + 100, Data.Player.Energy.Value);
	}

	[Fact]
	public void EachCodeGrantsItsCaseAndEveryCodeIsLogged()
	{
		Start();
		// The analytics stand-in writes each event to the log (standard error).
		var stderr = System.Console.Error;
		var log = new StringWriter();
		// Standard error is captured for the whole test and restored before the log is checked.
		System.Console.SetError(log);
		var player = Data.Player;
		var fleet = player.Fleet;
		var energy = player.Energy.Value;
		var money = player.Money;
		Write("83615");
		Submit();
		Assert.Equal(energy + 100, player.Energy.Value);
		Assert.Equal("+100 ENERGY", _console.text);

		Write("360049");
		Submit();
		Assert.Equal(money + 1000000, player.Money);
		Assert.Equal("+1000000 CREDITS", _console.text);

		var modules = fleet.Modules.ToList();
		var satellites = fleet.Satellites.ToList();
		Write("349213");
		Submit();
		var types = ModuleClassification.CommonModules.Concat(ModuleClassification.RareModules).OrderBy(t => t.Name);
		var added = fleet.Modules.Except(modules).ToList();
		Assert.Equal(types, added.Where(m => m.Level == 1).Select(m => m.GetType()).OrderBy(t => t.Name));
		Assert.Equal(types, added.Where(m => m.Level == 100).Select(m => m.GetType()).OrderBy(t => t.Name));
		Assert.Equal(2 * types.Count(), added.Count);
		Assert.Equal(Data.Satellites.Select(s => s.Id), fleet.Satellites.Except(satellites).Select(s => s.Id));
		Assert.Equal("MODULES CLASS 100", _console.text);

		var ships = fleet.Ships.ToList();
		Write("bacbdb");
		Submit();
		var newShips = fleet.Ships.Except(ships).ToList();
		Assert.Equal(Data.AllShips.Concat(Data.RareShips), newShips.Select(s => s.Data));
		Assert.All(newShips, ship => Assert.Equal(Ship.MaxRank, ship.Rank));
		Assert.Equal("ALL SHIPS", _console.text);

		// An unknown code is logged and grants nothing.
		var shipCount = fleet.Ships.Count();
		var moduleCount = fleet.Modules.Count();
		Write("111");
		Submit();
		Assert.Equal(energy + 100, player.Energy.Value);
		Assert.Equal(money + 1000000, player.Money);
		Assert.Equal(shipCount, fleet.Ships.Count());
		Assert.Equal(moduleCount, fleet.Modules.Count());
		Assert.Equal("ALL SHIPS", _console.text);
		System.Console.SetError(stderr);
		// Each code, known or not, must appear in the log with the code twice and a trailing 0.
		foreach (var code in new[] { "83615", "360049", "349213", "bacbdb", "111" })
			Assert.Contains("analytics: cheats " + code + " " + code + " 0", log.ToString());
	}
}
