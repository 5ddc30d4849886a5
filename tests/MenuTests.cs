/*
 * Checks the menu scene and shared services: the tiles unlocked by OpenedLevels, the language
 * setting and its captions, the menu drone, the object kept across loads, the analytics queue
 * filled by GA_User and the MD5 helper. Each test starts from the fresh world built by the World
 * constructor.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class MenuTests : World {
	[Fact]
	public void MenuTiles_OpenUpToOpenedLevelsWithTheirStars() {
		PlayerPrefs.SetInt("OpenedLevels", 2);
		PlayerPrefs.SetInt("StarIndex1", 2);
		Load(0);
		// OpenedLevels 2 opens tiles 1 and 2; tile 3 shows its lock and its collider is off. Tile
		// 2 has no stored StarIndex, so it shows no stars.
		Assert.True(Shown("1/Number") && !Shown("1/Lock") && Get<Collider>("1").enabled);
		Assert.Equal(2, Stars("1"));
		Assert.True(Shown("2/Number") && !Shown("2/Lock"));
		Assert.Equal(0, Stars("2"));
		Assert.True(!Shown("3/Number") && Shown("3/Lock") && !Get<Collider>("3").enabled);
	}

	[Fact]
	public void Language_DefaultsToEnglishAndFillsTheLevelCaptions() {
		Load(1);
		Host.Step();
		// With no stored language, loading a level saves 2 and shows the English captions.
		Assert.Equal(2, PlayerPrefs.GetInt("Language"));
		Assert.True(Shown("Eng") && !Shown("Rus"));
		Assert.True(Shown("Preview1(Clone)/NameEng") && !Shown("Preview1(Clone)/NameRus"));
		Assert.Equal("Time:", Get<TextMesh>("Timer").text);
		Assert.Equal("Best:", Get<TextMesh>("EndLevelDialog/Best").text);
		Assert.Equal("Points:", Get<TextMesh>("EndLevelDialog/Points").text);
		Assert.Equal("You Lose!", Get<TextMesh>("FailText").text);
	}

	[Fact]
	public void Language_RussianFillsTheMenuCaptions() {
		PlayerPrefs.SetInt("Language", 1);
		Load(0);
		Assert.True(Shown("Rus") && !Shown("Eng"));
		Assert.Equal("Громкость", Get<TextMesh>("Volume").text);
		Assert.Equal("Язык", Get<TextMesh>("LanguageCaption").text);
	}

	[Fact]
	public void LocalizeThis_WithoutALanguageHidesBothAndSavesNone() {
		Application.LoadLevel(0);
		Host.Step();
		LanguageSystem.LocalizeThis(new[] { Get<TextMesh>("Rus"), Get<TextMesh>("Eng") });
		// When no language is stored, calling LocalizeThis directly hides both captions and still
		// saves no Language key.
		Assert.False(Shown("Rus") || Shown("Eng"));
		Assert.False(PlayerPrefs.HasKey("Language"));
	}

	[Fact]
	public void MenuDrone_FliesFromTheTouchAndBreaksOnAnythingButAPlatform() {
		PlayerPrefs.SetInt("OpenedLevels", 1);
		Load(0);
		GameObject drone = GameObject.Find("MenuDrone");
		RC rc = drone.GetComponent<RC>();
		// The pointer is 2 units left of the drone, so the push must be to the right.
		Input.mousePosition = Camera.main.WorldToScreenPoint(drone.transform.position - new Vector3(2, 0));
		Input.held = true;
		Host.Step(3);
		Assert.True(rc.roketParticle.particleSystem.enableEmission);
		Assert.True(drone.rigidbody.velocity.x > 0);
		Input.held = false;
		Host.Step();
		Assert.False(rc.roketParticle.particleSystem.enableEmission);
		drone.transform.position = GameObject.Find("Platform").transform.position;
		Host.Step(2);
		Assert.True(drone.renderer.enabled);
		drone.transform.position = GameObject.Find("1").transform.position;
		Host.Step(2);
		// Touching tile 1 breaks the drone: 20 particles, hidden and kinematic, while the Platform
		// does not.
		Assert.Equal(20, rc.destroyParticle.particleCount);
		Assert.False(drone.renderer.enabled);
		Assert.True(drone.rigidbody.isKinematic);
	}

	[Fact]
	public void Undestroy_KeepsTheFirstAndRemovesLaterCopies() {
		Load(0);
		GameObject music = GameObject.Find("Music");
		Load(1);
		Assert.True(music);
		Load(0);
		// After returning to scene 0, exactly one Undestroy object must remain, and it must be the
		// Music object from the first load.
		Assert.Same(music, ((Undestroy)Assert.Single(Object.FindObjectsOfType(typeof(Undestroy)))).gameObject);
	}

	/// <summary>
	/// Keys are sorted so the comparison does not depend on the Hashtable's order.
	/// </summary>
	static string Fields(Hashtable item) => string.Join(", ", item.Keys.Cast<string>().OrderBy(k => k).Select(k => k + "=" + item[k]));

	[Fact]
	public void NewUser_QueuesOnlyTheGivenFieldsAndWarnsWithNone() {
		// The expected fields show that null arguments are left out, while friend_count 0 and an
		// empty ios_id are sent; the fourth call has nothing to send, so it queues no item and
		// logs the warning.
		new GA_User().NewUser(GA_User.Gender.Male, 1990, 0);
		new GA_User().NewUser(GA_User.Gender.Female, 0, null, "", null, "android", null, null, null, null);
		new GA_User().NewUser(GA_User.Gender.Unknown, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, "fb");
		new GA_User().NewUser(GA_User.Gender.Unknown, null, null);
		Assert.Equal(new[] { "birth_year=1990, friend_count=0, gender=M", "gender=F, ios_id=, platform=android", "facebook_id=fb" },
			GA_Queue.Items.Select(i => Fields(i.item)));
		Assert.All(GA_Queue.Items, i => Assert.Equal(GA_Submit.CategoryType.GA_User, i.category));
		Assert.Contains("Warning: GA: No data to send with NewUser event", console.ToString());
	}

	[Theory]
	[InlineData("", "d41d8cd98f00b204e9800998ecf8427e")]
	[InlineData("Привет, дрон", "356dfb664f1f8ee421ea11ea8bb931b2")]
	public void Md5Sum_IsTheLowerCaseHexOfTheUtf8Md5(string text, string sum) {
		Assert.Equal(sum, MD5Wrapper.Md5Sum(text));
	}
}
