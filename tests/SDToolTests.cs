/*
 * Drives the skill-direction editor scene through text commands to the host player, then checks
 * three things: the controller's key list, the marker children under each track, and the files in
 * the direction folder. Do runs commands in order and discards what they print, so every check
 * reads state afterwards. Load restarts the scene before loading, so each load begins from a fresh
 * editor. Keys and Track turn the list and a track's markers into space-joined strings, and
 * comparing whole strings checks order as well as content.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The skill-direction editor as the host drives it: load, keys on the tracks, preview, save, camera.
public class SDToolTests : GameTest
{
    /// <summary>
    /// Directions are read from and written to this folder. A test that writes a file here can then
    /// load it by its bare name, as the Mixed file below is.
    /// </summary>
    const string Folder = "Assets/Resources/GameData/Skill/SkillDirection/";
    /// <summary>
    /// Prefix of every control on the controller panel: the tracks, the time slider, the add
    /// buttons, Time, EndTime, Play and Clear.
    /// </summary>
    const string Ctrl = "UI/Controller/";

    /// <summary>
    /// Re-read on every use, so it follows whichever scene the test last started.
    /// </summary>
    SDToolControllerPanel Controller { get { return SDToolControllerPanel.Instance; } }

    /// <summary>
    /// Output goes to TextWriter.Null, so the tests learn what a command did only through Show,
    /// Find, the controller or the log.
    /// </summary>
    void Do(params string[] commands)
    {
        foreach (string command in commands)
            m_player.Command(command, TextWriter.Null);
    }

    /// <summary>
    /// Starting the scene first means the load meets an empty editor. The name is typed into the
    /// file panel, and Load then reads the file of that name from Folder.
    /// </summary>
    void Load(string name)
    {
        m_player.Start("SDToolScene");
        Do("type UI/File/Name " + name, "click UI/File/Load");
    }

    // The keys in list order, each with what it plays.
    string Keys()
    {
        // Each key prints as track:value:payload, for example Sound:0.1:Swing01, in the
        // controller's list order.
        return string.Join(" ", Controller.m_directionList.Select(info => Describe(info._basic)));
    }

    /// <summary>
    /// Picks the payload by key type: an effect gives its name, its attach target and its local
    /// offset; a sound gives its name; an event gives the attacker and defender event names. Any
    /// other key is cast to a trail and prints its target object's local position, so a fifth key
    /// type would throw at that cast.
    /// </summary>
    static string Describe(DirectionBasic d)
    {
        string what = d is EffectDirection e ? e.m_effectName + "@" + e.m_attachIndex + e.m_localPos
            : d is SoundDirection s ? s.m_soundName
            : d is EventDirection ev ? ev.m_attackerEventName + "/" + ev.m_defenderEventName
            : ((TrailDirection)d).m_targetObject.transform.localPosition.ToString();
        // Vector3 prints with one decimal, as (0.0, 0.2, 0.0), so the expected strings use that
        // form.
        return d.GetDirectionIndex() + ":" + d.GetValue() + ":" + what;
    }

    // The markers' times on a track, in screen order.
    string Track(string track)
    {
        // Only children carrying a DirectionInfo count as markers. Each marker's slider value is
        // the same number Keys prints for its key: the Mixed file's sounds at 0.1 and 0.5 give
        // "0.1 0.5".
        return string.Join(" ", m_player.Find(Ctrl + track).transform.Cast<Transform>()
            .Where(t => t.GetComponent<DirectionInfo>()).Select(t => t.GetComponent<UISlider>().value));
    }

    [Fact]
    public void LoadingADirectionShowsItsEndTimeAndAMarkerPerKeyOnItsTrackInTimeOrder()
    {
        // Keys are written out of time order (0.5, then 0.3, then 0.1) with an end time of 2, so
        // the load has to sort them.
        File.WriteAllText(Folder + "Mixed.xml", "<ROOT><Info EndTime=\"2\"/><Sound Value=\"0.5\" SoundName=\"Hit01\"/>"
            + "<Effect Value=\"0.3\" EffectName=\"FxSlash01\" AttachIndex=\"Defender\"/><Sound Value=\"0.1\" SoundName=\"Swing01\"/></ROOT>");
        // ChainStrike is a direction already in the folder. Its end time, markers and effect
        // object are what the second load must replace.
        Load("ChainStrike");
        Assert.Contains("EndTime input=\"1.2\"", m_player.Show(Ctrl + "EndTime"));
        Assert.Equal("0.5 0.8", Track("Effect"));
        Assert.Equal("0 0.5", Track("Event"));
        Assert.Equal("", Track("RTrail"));
        // Loading an effect key puts an object with the effect's name into the scene.
        Assert.NotNull(m_player.Find("FxChain01"));

        // A file out of order: the list and the markers in time order; the old keys are gone.
        Do("type UI/File/Name Mixed", "click UI/File/Load");
        Assert.Contains("EndTime input=\"2\"", m_player.Show(Ctrl + "EndTime"));
        Assert.Equal("Sound:0.1:Swing01 Effect:0.3:FxSlash01@Defender(0.0, 0.0, 0.0) Sound:0.5:Hit01", Keys());
        Assert.Equal("0.1 0.5", Track("Sound"));
        // The Event track is empty after loading Mixed, so the load replaced ChainStrike's markers
        // rather than adding to them.
        Assert.Equal("", Track("Event"));
        // The old effect object is gone as well. Find throws rather than returning null when
        // nothing matches.
        Assert.Throws<System.ArgumentException>(() => m_player.Find("FxChain01"));
    }

    [Fact]
    public void KeysAreAddedAtTheSlidersTimeFromThePanelsAndTheHandsPose()
    {
        m_player.Start("SDToolScene");
        // With end time 2 and the slider at 0.25, the time label reads 0.25 × 2 = 0.50, while the
        // keys added next store 0.25.
        Do("type " + Ctrl + "EndTime 2", "pick " + Ctrl + "Effect 0.25");
        Assert.Equal("Time \"0.50\"\n", m_player.Show(Ctrl + "Time"));

        // A target before a name adds nothing; the list opened twice holds each effect once.
        Do("click " + Ctrl + "AddEffect", "click UI/EffectPanel/Attacker", "click " + Ctrl + "AddEffect");
        Assert.Empty(Controller.m_directionList);
        // Opening the selector a second time must not duplicate its entries: the grid still holds
        // 5 effects.
        Do("click UI/EffectPanel/EffectSelect", "click UI/EffectPanel/EffectSelect");
        Assert.Equal(5, m_player.Find("UI/EffectPanel/List/Grid").transform.childCount);
        Do("click UI/EffectPanel/List/Grid/FxBuffUp01");
        Assert.Contains("Select \"SelectEffect : FxBuffUp01\"", m_player.Show("UI/EffectPanel"));
        // Picking an attach target after a name adds the effect key and closes the panel.
        Do("click UI/EffectPanel/WeaponAttach");
        Assert.False(m_player.Find("UI/EffectPanel").activeSelf);

        Do("click " + Ctrl + "AddSound");
        Assert.Contains("Sound popup=\"\" of 4", m_player.Show("UI/SoundPanel"));
        // OK with a sound picked adds a sound key. The second AddEvent and OK adds no second
        // event, as the single Event entry in Keys shows.
        Do("pick UI/SoundPanel/Sound Hit01", "click UI/SoundPanel/OK", "click " + Ctrl + "AddEvent");
        Assert.Contains("Defender popup=\"\" of 7", m_player.Show("UI/EventPanel"));
        Do("pick UI/EventPanel/Attacker JumpingTarget01", "pick UI/EventPanel/Defender AirBone01",
            "click UI/EventPanel/OK", "click " + Ctrl + "AddEvent", "click UI/EventPanel/OK");
        // Trail keys take the attacker's hand pose. Only the left hand is moved, so LTrail prints
        // (0.1, 0.2, 0.3) and RTrail keeps (0.0, 0.0, 0.0).
        SDToolScene.Instance.m_attacker.m_lHand.transform.localPosition = new Vector3(0.1f, 0.2f, 0.3f);
        // Moving the slider to 0.1 puts both trail keys before the three keys at 0.25.
        Do("pick " + Ctrl + "Effect 0.1", "click " + Ctrl + "AddLTrail", "click " + Ctrl + "AddRTrail");
        // The list is in time order. Among the keys at 0.25 it keeps the order they were added:
        // Effect, Sound, Event.
        Assert.Equal("LTrail:0.1:(0.1, 0.2, 0.3) RTrail:0.1:(0.0, 0.0, 0.0) Effect:0.25:FxBuffUp01@WeaponAttach(0.0, 0.0, 0.0) "
            + "Sound:0.25:Hit01 Event:0.25:JumpingTarget01/AirBone01", Keys());
        Assert.Equal("0.25", Track("Event"));
    }

    [Fact]
    public void EditingATrailKeyMovesItInTimeAndDeletingOrClearingReleasesTheKeys()
    {
        Load("NormalAttack");
        // A click on a marker shows its key: the hand takes the key's pose; Edit keys that pose at the slider's time.
        Do("click " + Ctrl + "RTrail/EventSlider(Clone)");
        Assert.True(SDToolScene.Instance.m_attacker.m_rHand.transform.localPosition == new Vector3(0.3f, 0.4f, 0.2f));
        // #2 names the second marker of that name. Its Edit rekeys it at 0.9 with the hand's
        // current pose, which the first marker's click set to (0.3, 0.4, 0.2).
        Do("pick " + Ctrl + "Effect 0.9", "click " + Ctrl + "RTrail/EventSlider(Clone)#2/Edit");
        Assert.Equal("0.2 0.9", Track("RTrail"));
        // The list is re-sorted after the edit, so the moved key now comes last at 0.9.
        Assert.Equal(new[] { 0f, 0.2f, 0.3f, 0.4f, 0.4f, 0.4f, 0.8f, 0.9f }, Controller.m_directionList.Select(i => i._basic.GetValue()));
        Assert.EndsWith("RTrail:0.9:(0.3, 0.4, 0.2)", Keys());

        // Deleting the effect's marker also removes the effect's object from the scene.
        Do("click " + Ctrl + "Effect/EventSlider(Clone)/Delete");
        Assert.Equal("", Track("Effect"));
        Assert.Throws<System.ArgumentException>(() => m_player.Find("FxSlash01"));
        // Clear empties the list and every track, and destroys the trail target object.
        Do("click " + Ctrl + "Clear");
        Assert.Empty(Controller.m_directionList);
        Assert.Equal("", Track("Sound") + Track("RTrail"));
        Assert.Throws<System.ArgumentException>(() => m_player.Find("TrailTarget"));
    }

    [Fact]
    public void PlayPreviewsEachKeyAtItsTimeAndStopsByItselfEvenTwice()
    {
        Load("NormalAttack");
        Unit attacker = SDToolScene.Instance.m_attacker, wolf = SDToolScene.Instance.m_defender;
        // Runs the preview twice, so a preview that ends by itself must leave the editor ready to
        // play again.
        for (int i = 0; i < 2; i++)
        {
            // The defender's position is taken on each pass because the preview moves the
            // defender's tile.
            Vector3 wolfPos = wolf.pos;
            // At 0.35 s the Play button reads Stop, and the left hand holds a trail key's pose.
            Do("click " + Ctrl + "Play", "wait 0.35");
            Assert.Contains("Label \"Stop\"", m_player.Show(Ctrl + "Play"));
            Assert.True(attacker.m_lHand.transform.localPosition == new Vector3(-0.3f, 0f, 0.3f));
            Do("wait 0.2");
            // At 0.55 s the effect clone sits under the effect's object, 0.7 above the defender.
            // The defender's tile has moved 1.2 along z.
            Assert.True(m_player.Find("FxSlash01/FxSlash01(Clone)").transform.position == wolfPos + new Vector3(0f, 0.7f, 0f));
            Assert.True(wolf.GetCurrTile().pos == wolfPos + new Vector3(0f, 0f, 1.2f));
            // By 1.15 s in total (0.35 + 0.2 + 0.6) the preview has ended: the label is back to
            // Play, the slider is at 0 and the hand is at zero.
            Do("wait 0.6");
            Assert.Contains("Label \"Play\"", m_player.Show(Ctrl + "Play"));
            Assert.Equal(0f, Controller.m_effectSlider.value);
            Assert.True(attacker.m_lHand.transform.localPosition == Vector3.zero);
        }

        // Stop: the effect goes and the time is back at 0; a save after the preview keeps the keys.
        Do("click " + Ctrl + "Play", "wait 0.5", "click " + Ctrl + "Play");
        Assert.Contains("Label \"Play\"", m_player.Show(Ctrl + "Play"));
        // Stopping removes the spawned effect clones.
        Assert.Equal(0, m_player.Find("FxSlash01").transform.childCount);
        string keys = Keys();
        Do("click UI/File/Save");
        Assert.DoesNotContain("[exception]", Log);
        Do("click UI/File/Load");
        Assert.Equal(keys, Keys());
        // The effect key's offset survives the preview and the save-load round trip.
        Assert.Contains("FxSlash01@Defender(0.0, 0.2, 0.0)", keys);
    }

    [Fact]
    public void SaveWritesTheDirectionInTimeOrderAndLoadingItAgainGivesTheSameKeys()
    {
        Load("MagicBolt");
        // Sets end time 1.5, adds a right trail at 0.2 and saves over the loaded MagicBolt.
        Do("type " + Ctrl + "EndTime 1.5", "pick " + Ctrl + "Effect 0.2", "click " + Ctrl + "AddRTrail", "click UI/File/Save");
        string keys = Keys();
        // Line breaks are normalised before comparing. Info comes first, then the keys in time
        // order, with the two keys at 0 ahead of the trail at 0.2. A trail stores position, scale
        // and a rotation quaternion, whose RotW is 1 for no rotation.
        Assert.StartsWith("<ROOT>\n  <Info EndTime=\"1.5\" />\n  <Sound Value=\"0\" SoundName=\"Cast01\" />\n"
            + "  <Effect Value=\"0\" AttachIndex=\"AttackerAttach\" EffectName=\"FxCast01\" PosX=\"0\" PosY=\"0\" PosZ=\"0\" />\n"
            + "  <RTrail Value=\"0.2\" PosX=\"0\" PosY=\"0\" PosZ=\"0\" ScaleX=\"1\" ScaleY=\"1\" ScaleZ=\"1\" RotX=\"0\" RotY=\"0\" RotZ=\"0\" RotW=\"1\" />\n",
            File.ReadAllText(Folder + "MagicBolt.xml").Replace("\r", ""));

        // Clearing and changing the end time before reloading shows that Load restores both from
        // the file.
        Do("click " + Ctrl + "Clear", "type " + Ctrl + "EndTime 1", "click UI/File/Load");
        Assert.Equal(keys, Keys());
        Assert.Contains("EndTime input=\"1.5\"", m_player.Show(Ctrl + "EndTime"));

        // Save only rewrites a direction that is there.
        Do("type UI/File/Name Nothing", "click UI/File/Save");
        Assert.False(File.Exists(Folder + "Nothing.xml"));
        Assert.Contains("Nothing.xml file is null!!", Log);
    }

    [Fact]
    public void TheWheelZoomsAMiddleDragPansAndARightDragTurnsTheCamera()
    {
        m_player.Start("SDToolScene");
        Transform rig = m_player.Find("CameraRig").transform, node = m_player.Find("CameraRig/Node").transform;
        // One wheel step leaves the camera at z = -3 under its node.
        Do("wheel 1");
        Assert.Equal(-3f, m_player.Find("CameraRig/Node/MainCamera").transform.localPosition.z);
        // A drag with button 2 pans the rig to (2.1, 2, -3).
        Do("drag 2 60 0");
        Assert.True(rig.position == new Vector3(2.1f, 2f, -3f));
        // Button-1 drags turn the camera. A drag of 60 across yaws the rig 15°, and a drag of
        // 102.4 down pitches the node -15°.
        Do("drag 1 60 0", "drag 1 0 102.4");
        Assert.True(rig.localRotation == Quaternion.Euler(0f, 15f, 0f));
        Assert.True(node.localRotation == Quaternion.Euler(-15f, 0f, 0f));
    }
}
