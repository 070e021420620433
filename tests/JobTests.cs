/*
 * Each fact starts a level with Level.Start, drives it with command strings through Run and with
 * direct Host.Step calls, then checks positions, velocities, constraints, animator states,
 * PlayerPrefs values and UI images within tolerances. Objects a test needs beyond the level's own
 * are built with Level.Make, Level.Box and the GameTest helpers Body and Volcano, and are looked
 * up again by name or tag. PlayerPrefs starts cleared for every test, so any saved count or key
 * checked here comes from that test's own run. Several facts share one timing: the ranges imply 50
 * steps for each second the test names state.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the game, started the way the game starts it.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Walk_moves_at_3_5_turns_the_fox_and_reaches_its_copies()
    {
        Level.Start();
        // The copy starts at x -3 and is retagged "du"; its later position near 0.5 means it moved
        // the same 3.5 as the fox, taking the fox's presses.
        GameObject copy = UnityEngine.Object.Instantiate(Fox, new Vector3(-3, 0.5f, 0), Quaternion.identity);
        copy.tag = "du";
        Run("w 1", "r", "w 50");
        Assert.InRange(Fox.transform.position.x, 3.45f, 3.55f);
        Assert.InRange(copy.transform.position.x, 0.45f, 0.55f);
        // Ten more steps after "s" must leave the fox inside the same range, so it stops within a
        // step rather than sliding on.
        Run("s", "w 10");
        Assert.InRange(Fox.transform.position.x, 3.45f, 3.55f);
        // One step after "l" both show x scale -1: the turn is a mirror by scale, and it reaches
        // the copy too.
        Run("l", "w 1");
        Assert.Equal(-1, Fox.transform.localScale.x);
        Assert.Equal(-1, copy.transform.localScale.x);
    }

    [Fact]
    public void Jump_lifts_about_1_8_from_the_ground_and_does_nothing_in_the_air()
    {
        Level.Start();
        // The vertical speed ten steps into the rise is stored so that a second "j" in the air can
        // be shown to add nothing.
        Run("w 1", "j", "w 10");
        Rigidbody2D body = Fox.GetComponent<Rigidbody2D>();
        float rising = body.velocity.y;
        Run("j", "w 1");
        // Gravity alone lowers the speed each step, so any lift from the second "j" would keep it
        // at or above the stored value.
        Assert.True(body.velocity.y < rising);
        float top = 0;
        // The peak is tracked step by step because a single reading after 40 steps could miss it;
        // the resting height 0.5 is subtracted to get the lift.
        for (int i = 0; i < 40; i++) { Host.Step(); top = Math.Max(top, Fox.transform.position.y); }
        Assert.InRange(top - 0.5f, 1.7f, 1.9f);
        // Forty more steps let the fox land back at its resting height 0.5, where the Jump flag
        // must be clear.
        Run("w 40");
        Assert.InRange(Fox.transform.position.y, 0.45f, 0.55f);
        Assert.False(Fox.GetComponent<Animator>().GetBool("Jump"));
    }

    [Fact]
    public void Stomp_kills_a_live_worm_and_bounces_but_spares_it_while_time_runs_back()
    {
        Level.Start();
        Run("w 1");
        // FoxOnWorm sets the fox at y 1.1 over the worm, so two steps of falling bring its foot
        // onto the worm's back.
        GameObject worm = FoxOnWorm();
        Run("w 2");
        Assert.Equal("Die", State(worm));
        Assert.True(worm.GetComponent<BoxCollider2D>().isTrigger);
        // An upward speed of 5.5 to 6 right after the stomp is the bounce; the worm's collider,
        // now a trigger, no longer counts as solid.
        Assert.InRange(Fox.GetComponent<Rigidbody2D>().velocity.y, 5.5f, 6f);
        Assert.Equal("stomp", Fox.GetComponent<AudioSource>().clip.name);

        // The level is restarted and the fox marked untimed before "b", so the stomp lands while
        // time runs back: the worm must live, yet the fox still bounces.
        Level.Start();
        Run("w 1");
        Fox.GetComponent<FoxData>().isUnTime = true;
        Run("b");
        worm = FoxOnWorm();
        Run("w 2");
        Assert.NotEqual("Die", State(worm));
        Assert.InRange(Fox.GetComponent<Rigidbody2D>().velocity.y, 5.5f, 6f);
    }

    [Fact]
    public void Death_takes_control_lights_the_button_and_freezes_every_timed_object_from_the_26th_step()
    {
        Level.Start();
        GameObject flower = Level.Make("flower", "flower");
        flower.AddComponent<Animator>();
        flower.AddComponent<Flower>();
        // Every added timed object sits at x 30, stacked 2 apart in height, so none touches the
        // fox or another; the kinematic bodies from Body do not fall.
        GameObject item = Body("item", "item", 30, 3);
        item.AddComponent<Item>().speedplus = 1;
        GameObject untimed = Body("item", "item", 30, 5);
        untimed.AddComponent<Item>().speedplus = 1;
        untimed.GetComponent<Item>().isUnTime = true;
        GameObject fire = Body("fire", "fireball", 30, 7);
        fire.AddComponent<FireBall>();
        Level.Make("smoke", parent: fire.transform).AddComponent<ParticleSystem>();
        Level.Make("flame", parent: fire.transform).AddComponent<ParticleSystem>();
        GameObject cloud = Body("cloud", "cloud", 30, 9);
        cloud.AddComponent<Cloud>().movement = new Vector2(1, 0);
        BackCloud back = Level.Make("back", "backcloud").AddComponent<BackCloud>();
        Snow snow = Level.Make("snow", "snow").AddComponent<Snow>();
        GameObject ball = Body("ball", "snowball", 30, 11);
        ball.AddComponent<Snowball>();
        GameObject copy = UnityEngine.Object.Instantiate(Fox, new Vector3(-3, 0.5f, 0), Quaternion.identity);
        copy.tag = "du";

        // UntilDying steps until Manager.IsDying, giving up after 500 steps.
        Place(Fox, 14.2f, 0.5f);
        Run("r");
        UntilDying();
        Assert.Equal("Die", State(Fox));
        Assert.False(Fox.GetComponent<FoxControl>().enabled);
        Run("w 1");
        Assert.True(GameObject.Find("MaskP").transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(1, Get<Image>("TimeControl").color.a);
        // Counting from death: one step, then 24 leave Died at 0, and the 26th step sets it to 1,
        // which the test name calls the freeze.
        Run("w 24");
        Assert.Equal(0, Manager.Died);
        Run("w 1");
        Assert.Equal(1, Manager.Died);
        Assert.Equal(0, Manager.AudioBG.pitch);
        // The worm, key and lock come from the level itself, so the freeze must reach scene
        // objects as well as the ones added here and the fox's copy.
        foreach (GameObject go in new[] { Fox, item, fire, cloud, ball, copy, GameObject.Find("worm"), GameObject.Find("key") })
            Assert.Equal(RigidbodyConstraints2D.FreezeAll, go.GetComponent<Rigidbody2D>().constraints);
        foreach (GameObject go in new[] { Fox, flower, fire, cloud, copy, GameObject.Find("worm"), GameObject.Find("lock") })
            Assert.Equal(0, go.GetComponent<Animator>().speed);
        // Child 1 of the fire is the second object made under it, the flame.
        Assert.True(fire.transform.GetChild(1).GetComponent<ParticleSystem>().isPaused);
        Assert.Equal(0, back.control);
        Assert.Equal(0, snow.control);
        // The untimed item keeps moving after the freeze: about 0.2 in ten steps, speed 1 at 50
        // steps a second, with its constraints still None.
        float x = untimed.transform.position.x;
        Run("w 10");
        Assert.Equal(RigidbodyConstraints2D.None, untimed.GetComponent<Rigidbody2D>().constraints);
        Assert.InRange(untimed.transform.position.x - x, 0.15f, 0.25f);
    }

    [Fact]
    public void Drowning_fills_the_breath_meter_over_3_seconds_and_kills()
    {
        Level.Start();
        // The meter is child 1 of ChokePro.
        Image meter = GameObject.Find("ChokePro").transform.GetChild(1).GetComponent<Image>();
        Place(Fox, 12, 0.5f);
        // At x 12 the fox is in place to drown; 75 steps fill half the meter, so the named 3
        // seconds span 150 steps.
        Run("w 75");
        Assert.InRange(meter.fillAmount, 0.45f, 0.55f);
        Assert.InRange(meter.color.a, 0.99f, 1.1f);
        // Sixty steps at x 9.5 empty the meter and fade it out, so the breath is full again before
        // the fox goes back.
        Place(Fox, 9.5f, 0.5f);
        Run("w 60");
        Assert.Equal(0, meter.fillAmount);
        Assert.True(meter.color.a <= 0);
        Place(Fox, 12, 0.5f);
        // From an empty meter, 145 steps are short of the 150 that fill it and ten more pass it,
        // so death falls between the 146th and 155th step.
        Run("w 145");
        Assert.False(Manager.IsDying);
        Run("w 10");
        Assert.Equal("Die", State(Fox));
        Assert.True(Manager.IsDying);

        // A scene without a breath meter still drowns the fox.
        Level.Start();
        // Renaming ChokePro hides the meter from GameObject.Find; 155 steps still cover the 150
        // needed to drown.
        GameObject.Find("ChokePro").name = "none";
        Place(Fox, 12, 0.5f);
        Run("w 155");
        Assert.True(Manager.IsDying);
    }

    [Fact]
    public void Star_is_hidden_counted_and_shown_in_the_UI()
    {
        Level.Start();
        Run("r", "w 30");
        Assert.False(Get<SpriteRenderer>("star1").enabled);
        // PlayerPrefs was cleared at the start of the test, so the count of 1 comes from this
        // pickup alone.
        Assert.Equal(1, PlayerPrefs.GetInt("World1"));
        Assert.True(Get<Image>("Star1").enabled);
        Assert.Equal("star", Fox.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void Door_saves_its_key_fades_and_loads_its_scene_keeping_one_manager()
    {
        Level.Start();
        // The manager is stored before the scene change so that Assert.Same can prove the same
        // instance outlives the load.
        GameManager manager = Manager;
        // After 25 steps into the fade its sprite is near half alpha, so the fade spans about 50
        // steps; 26 more finish it and load World2.
        Run("l", "w 70", "s", "o", "w 25");
        Assert.Equal(1, PlayerPrefs.GetInt("World1Door"));
        Assert.InRange(Get<SpriteRenderer>("FadeScene(Clone)").color.a, 0.4f, 0.6f);
        Run("w 26");
        Assert.Equal("World2", Host.Scene);
        Assert.Same(manager, Manager);
        // A single untagged object named GameManager shows that no second manager exists alongside
        // the kept one.
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "GameManager");
        // Ten steps after "r" must move the fox in the new scene, proving control still works
        // after the load.
        Run("r", "w 10");
        Assert.InRange(Fox.transform.position.x, 0.6f, 0.8f);
    }

    [Fact]
    public void Switch_flips_every_switch_of_its_name()
    {
        Level.Start();
        // A second object named switch1, at x 30 far from the fox at x 9, must flip as well, so
        // the press reaches every switch of that name and not just the touched one.
        GameObject other = Level.Box("switch1", "switch", 30, 0.5f, 0.5f, 1, true);
        other.AddComponent<SpriteRenderer>();
        Place(Fox, 9, 0.5f);
        Run("w 2", "o", "w 1");
        Assert.Equal(-1, GameObject.Find("switch1").transform.localScale.x);
        Assert.Equal(-1, other.transform.localScale.x);
        Assert.Equal("switch", Fox.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void Mirror_copies_the_fox_which_takes_its_presses_in_World5_and_dies_back_into_the_mirror()
    {
        Level.Start("World5");
        Mirror mirror = Mirrors(1);
        Place(Fox, 2, 0.5f);
        // The fox at x 2 stands at MirrorA1; after "o" a single "dul" copy appears at MirrorB1's x
        // -3.
        Run("w 2", "o", "w 1");
        GameObject copy = GameObject.FindGameObjectsWithTag("dul").Single();
        Assert.False(mirror.canDu);
        Assert.Equal("Mirror/broken", mirror.GetComponent<SpriteRenderer>().sprite.name);
        Assert.InRange(copy.transform.position.x, -3.05f, -2.95f);
        // The copy's m_foot must be the copy's own first child: Instantiate points references into
        // the copied hierarchy at their copies, not back at the fox's foot.
        Assert.Same(copy.transform.GetChild(0).gameObject, copy.GetComponent<FoxData>().m_foot);
        // Put at (-3, 1.5) on top of the copy, the fox must have its Jump flag clear after 5
        // steps, so the copy's body serves it as ground.
        Place(Fox, -3, 1.5f);
        Run("w 5");
        Assert.False(Fox.GetComponent<Animator>().GetBool("Jump"));
        Place(Fox, 2, 0.5f);
        // A star at -2.3 and a trap at -1.5 lie in the copy's way from -3; after "r" it takes the
        // star, so World5 counts 1, then ends in DuDie on the trap at height 0.5.
        Level.Box("star1", "star", -2.3f, 0.5f, 0.5f, 0.5f, true).AddComponent<SpriteRenderer>();
        Level.Box("trap", "trap", -1.5f, 0.2f, 0.5f, 0.4f);
        Run("w 20", "r", "w 20");
        Assert.InRange(copy.transform.position.y, 0.45f, 0.55f);
        Assert.Equal("DuDie", State(copy));
        Assert.Equal(1, PlayerPrefs.GetInt("World5"));
        // A hundred more steps destroy the copy, which the stub's equality then reports as null,
        // and the mirror is whole and usable again.
        Run("w 100");
        Assert.True(copy == null);
        Assert.True(mirror.canDu);
        Assert.Equal("Mirror/mirror", mirror.GetComponent<SpriteRenderer>().sprite.name);
    }

    /// <summary>Mirror MirrorA1 at x 2 and its pair MirrorB1 at x -3 with the given dire.</summary>
    internal static Mirror Mirrors(int dire)
    {
        // MirrorB1 is built first and marked as the target so that MirrorA1 can be linked to it
        // through duMirror.
        Mirror target = Level.Box("MirrorB1", "mirror", -3, 0.5f, 1, 1, true).AddComponent<Mirror>();
        target.target = true;
        target.dire = dire;
        GameObject go = Level.Box("MirrorA1", "mirror", 2, 0.5f, 1, 1, true);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<AudioSource>();
        Mirror mirror = go.AddComponent<Mirror>();
        mirror.duMirror = target.gameObject;
        return mirror;
    }

    [Fact]
    public void Key_is_carried_at_the_hand_opens_the_lock_then_falls_black_and_freezes()
    {
        Level.Start();
        Key key = Get<Key>("key");
        Run("r", "w 60");
        Assert.True(key.takenbyFox);
        // Child 1 of the fox is taken as its hand; the key must sit at the hand's height and up to
        // 0.1 to its left.
        Vector3 hand = Fox.transform.GetChild(1).position;
        Assert.InRange(key.transform.position.x - hand.x, -0.1f, 0f);
        Assert.Equal(hand.y, key.transform.position.y);
        // Forty more steps reach the lock: it opens, its collider is switched off and the key can
        // no longer be taken.
        Run("w 40");
        Assert.True(GameObject.Find("lock").GetComponent<Animator>().GetBool("IsOpen"));
        Assert.False(Get<BoxCollider2D>("lock").enabled);
        Assert.False(key.cantaken);
        // Fifty more steps carry the fox past x 7.5; the used key is black, frozen and lying near
        // y 0.
        Run("w 50");
        Assert.True(Fox.transform.position.x > 7.5f);
        Assert.Equal(new Color(0, 0, 0, 1), key.GetComponent<SpriteRenderer>().color);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, key.GetComponent<Rigidbody2D>().constraints);
        Assert.InRange(key.transform.position.y, -0.2f, 0.2f);
    }

    [Fact]
    public void Worm_walks_at_4_turns_at_a_bound_and_dies_on_a_trap()
    {
        Level.Start();
        GameObject worm = GameObject.Find("worm");
        // Ten steps place the worm near x 20.8; forty more bring it to a bound, where it turns to
        // x scale -1.
        Run("w 10");
        Assert.InRange(worm.transform.position.x, 20.75f, 20.85f);
        Run("w 40");
        Assert.Equal(-1, worm.transform.localScale.x);
        // The trap at x 19 lies on the worm's way back, so it dies within the next 40 steps.
        Level.Box("trap", "trap", 19, 0.2f, 0.5f, 0.4f);
        Run("w 40");
        Assert.Equal("Die", State(worm));
    }

    [Fact]
    public void Worm_through_a_wormhole_carries_its_speed()
    {
        Level.Start();
        GameObject worm = GameObject.Find("worm");
        // Lifted to (20, 4) above the hole box at height 3.5, the worm drops onto the hole, whose
        // x is 2, and must leave it with a horizontal speed of 6.
        Place(worm, 20, 4);
        Level.Box("hole", "wormhole", 20, 3.5f, 2, 0.5f, true).AddComponent<WormHole>().x = 2;
        Run("w 10");
        Assert.InRange(worm.GetComponent<Rigidbody2D>().velocity.x, 5.99f, 6.01f);
    }

    [Fact]
    public void Rewind_plays_the_fox_back_along_its_path_and_release_lets_time_run()
    {
        Level.Start();
        // Fifty steps forward cover about 3.5 at the walk test's rate; 25 steps of "b" replay half
        // of that path back, leaving about 1.75, inside 1.6 to 1.9.
        Run("r", "w 50", "s", "b", "w 25");
        Assert.True(Camera.main.GetComponent<TimeControl>().isTimeBack);
        Assert.InRange(Fox.transform.position.x, 1.6f, 1.9f);
        // Once time runs forward again, ten steps of walking add about 0.7, a fifth of 3.5, giving
        // about 2.45, inside 2.3 to 2.6.
        Run("f", "r", "w 10");
        Assert.False(Camera.main.GetComponent<TimeControl>().isTimeBack);
        Assert.InRange(Fox.transform.position.x, 2.3f, 2.6f);
    }

    [Fact]
    public void Untime_area_untimes_the_fox_until_3_seconds_after_it_leaves()
    {
        Level.Start();
        // The area box at x 1, 2 tall, lies in the fox's path from the start.
        Level.Box("area", "Untagged", 1, 0.5f, 1, 2, true).AddComponent<UntimeArea>();
        FoxData fox = Fox.GetComponent<FoxData>();
        Run("r", "w 20");
        Assert.True(fox.isUnTime);
        // Child 3 of the fox is taken as its untime particle system.
        Assert.True(Fox.transform.GetChild(3).GetComponent<ParticleSystem>().isPlaying);
        // After leaving the area, 140 steps still find the fox untimed and ten more do not, so the
        // named 3 seconds, 150 steps, run out between the two checks.
        Run("w 10", "s", "w 140");
        Assert.True(fox.isUnTime);
        Run("w 10");
        Assert.False(fox.isUnTime);
        Assert.False(Fox.transform.GetChild(3).GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void Volcano_launches_clouds_while_nobody_has_died_and_a_cloud_carries_the_fox()
    {
        Level.Start();
        Volcano(5, 3, new Vector2(1, 0));
        Run("w 105");
        GameObject cloud = GameObject.FindGameObjectsWithTag("cloud").Single();
        // The fox is placed on the cloud at height 3.76; at speed 1 the cloud moves 1 in 50 steps,
        // and the fox must move the same while keeping its height.
        Place(Fox, cloud.transform.position.x, 3.76f);
        float x = Fox.transform.position.x;
        Run("w 50");
        Assert.InRange(Fox.transform.position.x - x, 0.95f, 1.05f);
        Assert.InRange(Fox.transform.position.y, 3.7f, 3.8f);
        Run("w 50");
        // Fifty more steps launch a second cloud; once Died is 1, a hundred steps launch none.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("cloud").Length);
        Manager.Died = 1;
        Run("w 100");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("cloud").Length);
    }

    [Fact]
    public void Platform_moves_at_its_speed_and_carries_the_fox()
    {
        Level.Start();
        GameObject platform = Level.Make("platform", "item", -3, 2);
        platform.AddComponent<Rigidbody2D>().isKinematic = true;
        platform.AddComponent<Item>().speedplus = 1;
        // The board is a child box of the platform, so it moves with it; the fox set at 2.76 rests
        // on top.
        Level.Box("board", "plantform", 0, 0, 2, 0.5f, parent: platform.transform);
        Place(Fox, -3, 2.76f);
        Run("w 50");
        // From -3 at speed 1, 50 steps reach -2, and the carried fox must move the same 1.
        Assert.InRange(platform.transform.position.x, -2.01f, -1.99f);
        Assert.InRange(Fox.transform.position.x, -2.05f, -1.95f);
        Assert.InRange(Fox.transform.position.y, 2.7f, 2.8f);
    }

    [Fact]
    public void Snow_falls_and_wraps_rises_on_rewind_and_with_back_clouds_stops_on_the_freeze()
    {
        Level.Start();
        Transform snow = Level.Make("snow", "snow").transform;
        snow.gameObject.AddComponent<Snow>();
        // This snow starts just above -20, so ten steps of falling cross that height and it wraps
        // to near 20.
        Transform edge = Level.Make("snow", "snow", 0, -19.999f).transform;
        edge.gameObject.AddComponent<Snow>();
        Transform back = Level.Make("back", "backcloud").transform;
        back.gameObject.AddComponent<BackCloud>();
        Run("w 10");
        // Ten steps move the snow down 0.04 and the back cloud right 0.04.
        Assert.InRange(snow.position.y, -0.041f, -0.039f);
        Assert.InRange(back.position.x, 0.039f, 0.041f);
        Assert.InRange(edge.position.y, 19.9f, 20f);
        // Ten steps of "b" undo exactly those ten, back to 0.
        Run("b", "w 10");
        Assert.InRange(snow.position.y, -0.001f, 0.001f);
        Assert.InRange(back.position.x, -0.001f, 0.001f);
        Run("f");
        // The fox is sent to its death at 14.2 again; 26 steps after it the freeze is on, so ten
        // more steps must leave both positions unchanged.
        Place(Fox, 14.2f, 0.5f);
        Run("r");
        UntilDying();
        Run("w 26");
        float y = snow.position.y, x = back.position.x;
        Run("w 10");
        Assert.Equal(y, snow.position.y);
        Assert.Equal(x, back.position.x);
    }

    [Fact]
    public void Switch1_locks_in_place_as_a_trigger_on_touching_its_tag()
    {
        Level.Start();
        // The block falls from y 2 and, on touching an object tagged as its cname, freezes where
        // it rests near 0.5 and turns into a trigger.
        GameObject block = Level.Box("block", "Untagged", 30, 2, 1, 1);
        block.AddComponent<Rigidbody2D>();
        block.AddComponent<Switch1>().cname = "floor";
        Run("w 30");
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, block.GetComponent<Rigidbody2D>().constraints);
        Assert.True(block.GetComponent<BoxCollider2D>().isTrigger);
        Assert.InRange(block.transform.position.y, 0.45f, 0.55f);
    }

    [Fact]
    public void Manager_sets_the_saved_volumes_and_SetBG_plays_at_pitch_1()
    {
        Level.Start();
        Run("w 1");
        Assert.Equal(0.5f, Manager.AudioBG.volume);
        Assert.Equal(0.5f, Manager.AudioOT.volume);
        Assert.True(Manager.AudioBG.isPlaying);
        // Pitch is set to 0 first so that the check shows SetBG(0) itself restores it to 1.
        Manager.AudioBG.pitch = 0;
        Manager.SetBG(0);
        Assert.Equal(1, Manager.AudioBG.pitch);
        Assert.Equal("music", Manager.AudioBG.clip.name);
    }

    [Fact]
    public void Untimed_fox_key_lock_switch_snowball_volcano_and_worm_pulse_their_colour()
    {
        Level.Start();
        GameObject ball = Body("ball", "snowball", 30, 5);
        ball.AddComponent<Snowball>().isUnTime = true;
        Volcano volcano = Volcano(35, 5, Vector2.zero);
        volcano.isUnTime = true;
        Fox.GetComponent<FoxData>().isUnTime = true;
        Get<Key>("key").isUnTime = true;
        Get<Lock>("lock").isUnTime = true;
        Get<Switch>("switch1").isUnTime = true;
        Get<Worm>("worm").isUnTime = true;
        Run("w 50");
        foreach (string name in new[] { "Fox", "key", "lock", "switch1", "ball", "volcano", "worm" })
        {
            Color color = Get<SpriteRenderer>(name).color;
            // The smaller of red and green is checked, so the pulse may show in either channel.
            Assert.InRange(Math.Min(color.r, color.g), 0.45f, 0.55f);
        }
    }
}
