/*
 * Drives a running level through scripted command strings and checks the resulting physics,
 * animator states, UI and saved prefs against one game rule per test. Each scenario begins with
 * Level.Start, so nothing from a previous scenario carries over. The rewind tests first run a
 * scenario forward and then play it backward. They assert both what is undone and what must stay
 * put.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void A_stomp_in_mid_air_after_another_bounces_1_2_times_higher()
    {
        Level.Start();
        Run("w 1");
        // Presets JumpCount to 1 so the stomp counts as a follow-up rather than a first stomp. The
        // vertical velocity afterwards must land between 6.9 and 7.1.
        Fox.GetComponent<FoxData>().JumpCount = 1;
        FoxOnWorm();
        Run("w 2");
        Assert.InRange(Fox.GetComponent<Rigidbody2D>().velocity.y, 6.9f, 7.1f);
    }

    [Fact]
    public void Other_deaths_a_head_meeting_terrain_and_a_worm_landing_on_the_fox()
    {
        Level.Start();
        // A box at height 1.6 gives the jump terrain to hit. This first case expects the fox's
        // third child to be switched off. The second case places a worm at 1.35 above the fox and
        // expects FoxControl to be disabled.
        Level.Box("ceiling", "floor", 0, 1.6f, 2, 0.2f);
        Run("j");
        UntilDying();
        Assert.Equal("Die", State(Fox));
        Assert.False(Fox.transform.GetChild(2).gameObject.activeSelf);

        Level.Start();
        Place(GameObject.Find("worm"), 0, 1.35f);
        UntilDying();
        Assert.Equal("Die", State(Fox));
        Assert.False(Fox.GetComponent<FoxControl>().enabled);
    }

    [Fact]
    public void Breath_comes_back_while_time_runs_back()
    {
        Level.Start();
        Image meter = GameObject.Find("ChokePro").transform.GetChild(1).GetComponent<Image>();
        Place(Fox, 12, 0.5f);
        // With the fox placed at x 12, its breath drains while moving forward. After "b", the
        // meter must refill into the 0.3 to 0.37 range.
        Run("w 100", "b", "w 50");
        Assert.InRange(meter.fillAmount, 0.3f, 0.37f);
    }

    [Fact]
    public void A_star_counts_once_however_often_it_is_touched()
    {
        Level.Start();
        // The same run is repeated after a restart, so the star is touched twice. World1 must
        // still read 1.
        Run("r", "w 30");
        Level.Start();
        Run("r", "w 30");
        Assert.Equal(1, PlayerPrefs.GetInt("World1"));
        Assert.True(Get<SpriteRenderer>("star1").enabled);
    }

    [Fact]
    public void A_closed_lock_blocks_and_a_holder_that_dies_drops_the_key()
    {
        Level.Start();
        Place(Fox, 5.6f, 0.5f);
        Run("r", "w 40");
        // Starting at 5.6 and moving right, the fox must stop between 6.3 and 6.4, held back by
        // the lock's enabled collider.
        Assert.InRange(Fox.transform.position.x, 6.3f, 6.4f);
        Assert.True(Get<BoxCollider2D>("lock").enabled);

        Level.Start();
        Key key = Get<Key>("key");
        Run("r", "w 60");
        // The fox takes the key and is then moved to 14.2 to die. One step later the key must be
        // free and no longer kinematic.
        Place(Fox, 14.2f, 0.5f);
        UntilDying();
        Run("w 1");
        Assert.False(key.takenbyFox);
        Assert.False(Fox.GetComponent<FoxData>().enough);
        Assert.False(key.GetComponent<Rigidbody2D>().isKinematic);
    }

    [Fact]
    public void Worms_and_du_copies_pick_up_a_free_key()
    {
        Level.Start();
        Key key = Level.Key(21.5f, 0.15f).GetComponent<Key>();
        Run("w 30");
        Assert.True(key.takenbyWorm);
        Assert.True(Get<Worm>("worm").enough);

        Level.Start();
        // Tagging an instantiated fox as "du" makes it a copy. Moving the real fox to -3 leaves
        // only the copy near the key.
        GameObject copy = UnityEngine.Object.Instantiate(Fox, new Vector3(4.5f, 0.5f, 0), Quaternion.identity);
        copy.tag = "du";
        Place(Fox, -3, 0.5f);
        Run("w 2");
        Assert.True(Get<Key>("key").takenbyDuFox);
    }

    [Theory]
    [InlineData(2, -1f, 0, -300f)]
    [InlineData(3, 0f, 1, 300f)]
    [InlineData(4, 0f, 2, -300f)]
    public void A_mirror_copy_takes_the_gravity_its_paired_mirror_names(int dire, float gravity, int copyDire, float jump)
    {
        Level.Start("World3");
        JobTests.Mirrors(dire);
        Place(Fox, 2, 0.5f);
        Run("w 2", "o", "w 1");
        GameObject copy = GameObject.FindGameObjectsWithTag("du").Single();
        FoxData data = copy.GetComponent<FoxData>();
        Assert.Equal(gravity, copy.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal(copyDire, data.dire);
        // Only the sum of the two JumpForce components is checked, so each row states a single
        // signed total.
        Assert.Equal(jump, data.JumpForce.x + data.JumpForce.y);
    }

    [Fact]
    public void A_rewind_past_the_death_undoes_it_and_gives_control_back()
    {
        Level.Start();
        Place(Fox, 14.2f, 0.5f);
        Run("r");
        UntilDying();
        // After death and a pause, Died must read 2, the mask child must be hidden and
        // TimeControl's alpha must be exactly 0.59. Rewinding past the death must then reset Died
        // to 0, re-enable control and restore pitch 1.
        Run("w 30", "s", "b", "w 2");
        Assert.Equal(2, Manager.Died);
        Assert.False(GameObject.Find("MaskP").transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(0.59f, Get<Image>("TimeControl").color.a);
        Run("w 50", "f", "w 1");
        Assert.Equal(0, Manager.Died);
        Assert.NotEqual("Die", State(Fox));
        Assert.True(Fox.GetComponent<FoxControl>().enabled);
        Assert.Equal(1, Manager.AudioBG.pitch);
        Run("w 40");
        Assert.Equal(0, Manager.Died);
        Run("l", "w 10");
        Assert.True(Fox.transform.position.x < 14);
    }

    [Fact]
    public void A_rewind_revives_a_stomped_worm_and_closes_an_opened_lock()
    {
        Level.Start();
        Run("w 1");
        GameObject worm = FoxOnWorm();
        // Rewinding past the stomp must return the worm to Idle with a solid, non-trigger
        // collider.
        Run("w 5", "b", "w 6");
        Assert.Equal("Idle", State(worm));
        Assert.False(worm.GetComponent<BoxCollider2D>().isTrigger);

        Level.Start();
        Run("r", "w 100", "s", "b", "w 30");
        Assert.False(GameObject.Find("lock").GetComponent<Animator>().GetBool("IsOpen"));
        Run("w 1");
        Assert.True(Get<BoxCollider2D>("lock").enabled);
    }

    [Fact]
    public void A_fox_untimed_on_the_way_back_stays_while_the_rest_goes_back()
    {
        Level.Start();
        // The fox meets this UntimeArea only on the way back. Once untimed, its x must not change
        // while time keeps running back and the worm returns to about x 20.
        Level.Box("area", "Untagged", 1, 0.5f, 1, 2, true).AddComponent<UntimeArea>();
        GameObject worm = GameObject.Find("worm");
        Run("r", "w 30", "s", "w 160");
        Assert.False(Fox.GetComponent<FoxData>().isUnTime);
        Run("b", "w 170");
        float x = Fox.transform.position.x;
        Assert.InRange(x, 0, 2);
        Assert.True(Fox.GetComponent<FoxData>().isUnTime);
        Run("w 20");
        Assert.True(Camera.main.GetComponent<TimeControl>().isTimeBack);
        Assert.Equal(x, Fox.transform.position.x);
        Assert.InRange(worm.transform.position.x, 19.9f, 20.2f);
    }
}
