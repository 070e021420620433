/*
 * Runs movement, ground detection and hazards for the fox and for each of its mirror copies.
 * FoxControl calls Move and DoOp from its FixedUpdate. Each physics step this script's own
 * FixedUpdate probes a box at m_foot to find ground and water. That probe sets isGrounded,
 * JumpCount and SpeedPlus, runs the breath timer and meter, and applies the stomp bounce that
 * FoxFoot requests through isCount. Trigger callbacks store the names of the door, switch or
 * mirror being touched, and DoOp acts on those names. Duplicate clones this object at a mirror's
 * partner. DuDie and DestroyDu remove the copy again and restore the mirror.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FoxData : MonoBehaviour
{

    float MoveSpeed = 3.5f; // 속도
    float move;  // 화면에 보이는 움직임에 적용하는 속력
    /// <summary>
    /// Zero unless the last ground collider found in the probe is a "plantform" or "cloud". Move
    /// adds it to the velocity along the movement axis.
    /// </summary>
    float SpeedPlus;    //플랫폼의 속력을 더해줌

    public Vector3 JumpForce = new Vector3(0.0f, 300.0f, 0.0f);  // 점프시 가해지는 힘
    public int JumpCount = 0; // 점프 횟수를 카운트 2번까지만 할 수 있게끔
    /// <summary>
    /// Set by FoxFoot after a worm stomp and cleared by FixedUpdate once the bounce force is
    /// applied.
    /// </summary>
    public bool isCount = false;    //점프 횟수의 카운팅을 올려주는 시점 switch 역할

    bool isGrounded;
    Rigidbody2D m_rigid; // Rigiddbody 2d
    Animator m_anima; // 에니매타
    public GameObject m_foot; // foot gameobj
    BoxCollider2D m_col; // 캐릭터 col

    Collider2D[] colliders;
    BoxCollider2D m_fri_col;

    FoxControl FC;

    bool canIn = false; // 문에 들어갈 수 있는가
    string enterName;
    string opname;

    string switchName;   //건 스위치 벽을 끌수 스위치
    SpriteRenderer img;    //reverse의 색반전
    public bool isUnTime = false;  //if true start reverse
    public bool enough;

    string star;

    string starIcon;

    string wname;
    int starCount;

    /// <summary>
    /// 0 is normal gravity. With 1 or 2, FixedUpdate pushes the body along -x or +x, and Move
    /// drives y velocity instead of x. Duplicate sets 1 or 2 on copies made at rotated mirrors.
    /// </summary>
    public int dire = 0;

    bool choke = false;
    /// <summary>
    /// Seconds spent in water. Past 3 it kills the fox, and pro.fillAmount shows it as choketime/3.
    /// </summary>
    public float choketime = 0;
    float chokere =0;
    GameObject chokepro;
    Image pro;
    Image back;
    float alpha = 0;
    TimeControl tm;

    public GameObject FadeScene;
    public AudioClip[] AudioClips;
    AudioSource _audio;

    string mirrorName;

    public bool canTran = true;

    void Start()
    {
        m_rigid = GetComponent<Rigidbody2D>(); //가져오기
        m_anima = GetComponent<Animator>();
        img = GetComponent<SpriteRenderer>();
        m_col = GetComponent<BoxCollider2D>();

        FC = GetComponent<FoxControl>();

        wname = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // Stars are counted per scene in PlayerPrefs, keyed by the scene name.
        starCount = PlayerPrefs.GetInt(wname, 0);

        tm = Camera.main.GetComponent<TimeControl>();

        chokepro = GameObject.Find("ChokePro");
        // ChokePro is optional. Without it pro and back stay null and the breath meter code is
        // skipped.
        if (chokepro != null)
        {
            pro = chokepro.transform.GetChild(1).GetComponent<Image>();
            back = chokepro.transform.GetChild(0).GetComponent<Image>();
        }
        _audio = GetComponent<AudioSource>();

    }
    private void Update()
    {
        if (isUnTime)
            UnTime();
        else
            img.color = new Color(1, 1, 1, 1);
        

    }
    void FixedUpdate()
    {        
        // For sideways gravity the probe is a tall strip 0.05 wide and 0.58 high centred on the
        // foot. Otherwise it is a flat box 0.58 wide and 0.05 high starting at the foot's y.
        if (dire == 1 || dire == 2)
        {
            colliders = Physics2D.OverlapAreaAll(new Vector2(m_foot.transform.position.x - 0.025f, m_foot.transform.position.y - 0.29f),
            new Vector2(m_foot.transform.position.x + 0.025f, m_foot.transform.position.y + 0.29f));
        }
        else
        {
            colliders = Physics2D.OverlapAreaAll(new Vector2(m_foot.transform.position.x - 0.29f, m_foot.transform.position.y),
            new Vector2(m_foot.transform.position.x + 0.29f, m_foot.transform.position.y + 0.05f));
        }

        // Recomputed from scratch each step, so leaving all ground or water in one step clears
        // both.
        isGrounded = false; // 바닥과 충돌이 일어나지 않으면
        choke = false;

        if(colliders != null)
        {
            for(int i = 0; i<colliders.Length;i++)
            {
                // "Fox", "du" and World5's "dul" count as ground, so the fox and its copies can
                // stand on each other.
                if (colliders[i].tag == "floor" || (colliders[i].tag == "plantform") 
                    || (colliders[i].tag == "top") || (colliders[i].tag == "hfloor")
                    || (colliders[i].tag == "cannon") || (colliders[i].tag == "cloud")
                    || (colliders[i].tag == "volcano") || (colliders[i].tag == "snowball")
                    || (colliders[i].tag == "slope") || (colliders[i].tag == "Fox")
                    || colliders[i].tag == "du" || colliders[i].tag == "dul")
                {
                    isGrounded = true; // 매트에 충돌한다. 땅에 붙어있다.
                    JumpCount = 0;
                    // When several ground colliders overlap, the one later in the array sets
                    // SpeedPlus last and wins.
                    if (colliders[i].tag == "plantform")
                    {
                        SpeedPlus = colliders[i].GetComponentInParent<Item>().speedplus;
                    }                        
                    else if (colliders[i].tag == "cloud")
                        SpeedPlus = colliders[i].GetComponent<Cloud>().speedplus;
                    else SpeedPlus = 0;

                }
                if (colliders[i].tag == "slope" || colliders[i].tag == "snowball")
                {
                    m_rigid.velocity = new Vector2(m_rigid.velocity.x, -3);
                    SpeedPlus = 0;
                }
                if (colliders[i].tag == "water")
                {
                    choke = true;
                    SpeedPlus = 0;
                }
            }
            // This runs after the loop above, which sets JumpCount to 0 on any ground contact. A
            // stomp while airborne takes JumpCount from 0 to 1 and applies JumpForce. If JumpCount
            // was already 1 from an earlier stomp without landing, it reaches 2 and the force is
            // 1.2 times as strong.
            if (isCount)
            {
                JumpCount += 1; // 2. foot가 충돌했다면 카운팅을 올려준다
            }
            if (JumpCount > 1 && isCount) // 3. 한번의 프레임에 count가 2 이상 올라가지 않음
            {
                m_rigid.AddForce(JumpForce * 1.2f);
            }
            else if (JumpCount == 1 && isCount)  // 3. 처음 기능을 작동
            {                
                m_rigid.AddForce(JumpForce);
                
            }
            isCount = false;

            //1. 처음 밟았다
            //2. foot 오브젝트가 1번 충돌
            //3. count = 1 <= 첫 충돌
            //4. 리셋

            //1. 밟았다
            //2. 2번 충돌
            //3. count = 1 > x
            //4. 리셋            
        }
        

        m_anima.SetBool("Jump", !isGrounded);
        m_anima.SetFloat("YSpeed", m_rigid.velocity.y);// y의 값 true 이면 위로 올라간다

        if(isUnTime == true)
        m_col.isTrigger = false; //trigger off
        if (choke)
        {
            // The breath meter fades in at 1 alpha per second while under water, when a ChokePro
            // object was found in Start.
            if (pro != null && pro.color.a < 1)
            {
                
                alpha += Time.deltaTime;
                pro.color = new Color(1, 1, 1, alpha);
                back.color = new Color(1, 1, 1, alpha);
            }
            // While tm.isTimeBack is set, time under water runs backwards instead of towards
            // death.
            if (!tm.isTimeBack)
            {
                choketime += Time.deltaTime;
                // After 3 seconds the fox dies. chokere grows until it reaches at least 0.5, so
                // choketime is pinned between 3 and about 3.5 and the meter stays full. A copy
                // only plays its DuDie animation.
                if (choketime > 3)
                {
                    if (this.gameObject.tag == "Fox")
                    {
                        m_anima.Play("Die");
                        FC.enabled = false;
                        m_col.isTrigger = true;
                        isUnTime = false;

                        GameManager.Instance.IsDying = true;
                        if(chokere <0.5)
                        {
                            chokere += Time.deltaTime;
                        }
                        choketime = 3+chokere;
                    }
                    else
                    {
                        m_anima.Play("DuDie");
                    }

                }
            }
            else
            {
                choketime -=Time.deltaTime;
            }
            
        }
        else
        {
            // Leaving water resets the timer at once, but the meter fades out at 1 alpha per
            // second. For example, the meter at full alpha takes one second to vanish.
            choketime = 0;
            if (pro != null && pro.color.a > 0)
            {
                alpha -= Time.deltaTime;
                pro.color = new Color(1, 1, 1, alpha);
                back.color = new Color(1, 1, 1, alpha);
            }
        }
        if (pro != null)
            pro.fillAmount = choketime/3;

        if(dire==1)
        {
            m_rigid.AddForce(new Vector3(-9.8f,0,0),ForceMode2D.Force);
        }
        else if(dire == 2)
        {
            m_rigid.AddForce(new Vector3(9.8f, 0, 0), ForceMode2D.Force);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The door's child 1 names the PlayerPrefs key that DoOp sets and decides entry through
        // its SpriteRenderer. Child 0 is the prompt shown while the door can be entered.
        if (collision.tag == "door")   //문에 들어갔을때
        {
            enterName = collision.name;
            opname = collision.transform.GetChild(1).name;
            if (collision.transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().enabled)
            {
                canIn = true;
                collision.transform.GetChild(0).gameObject.SetActive(true); //key up 이미지
            }
            


        }

        if(collision.tag == "star")
        {
            // The fox is recognised by its name "Fox" and a copy by its tag. Neither may collect
            // while its death animation is playing.
            if(gameObject.name == "Fox"&&!m_anima.GetCurrentAnimatorStateInfo(0).IsName("Die")||
                (gameObject.tag == "du" || gameObject.tag == "dul") && !m_anima.GetCurrentAnimatorStateInfo(0).IsName("DuDie"))
            {
                star = collision.name;
                // A star key of 0 means not yet collected. For example, a star named "star3" is
                // stored under "star3" and lights the icon "Star3", which uses the name's last
                // character.
                if(PlayerPrefs.GetInt(star,0)==0)
                {
                    SetAudio(2);
                    starCount += 1;
                    PlayerPrefs.SetInt(wname, starCount);
                    collision.GetComponent<SpriteRenderer>().enabled = false;
                    PlayerPrefs.SetInt(star, 1);
                    starIcon = "Star" + star.Substring(star.Length - 1);
                    GameObject.Find(starIcon).GetComponent<Image>().enabled = true;
                }
            }
            
        }
    }

    /// <summary>
    /// The name is refreshed on every step of overlap and cleared in OnTriggerExit2D, so DoOp only
    /// acts while the fox is still touching.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)  //벽을 끌 스위치
    {
        if (collision.tag == "switch")
        {
            switchName = collision.name;
        }

        if(collision.tag == "mirror")
        {
            mirrorName = collision.name;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.tag == "door")  //문에서 나갔을때
        {
            enterName = string.Empty;
            opname = string.Empty;
            canIn = false;
            collision.transform.GetChild(0).gameObject.SetActive(false);
        }
        if (collision.tag == "switch")
        {
            switchName = string.Empty;
        }

        if(collision.tag =="mirror")
        {
            mirrorName = string.Empty;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // The else pairs with the inner tag test, and both sit under the hazard test. So on a
        // hazard the fox dies, while a copy plays DuDie.
        if(collision.collider.tag == "trap" || collision.collider.tag == "worm" || collision.collider.tag == "lava")
        if (this.gameObject.tag == "Fox")
            {
                m_anima.Play("Die");
                FC.enabled = false;
                // Turning the collider into a trigger lets the dead fox fall through the level,
                // and FoxFoot ignores worms while it is a trigger.
                m_col.isTrigger = true;
                isUnTime = false;

                GameManager.Instance.IsDying = true;
            }
            else
            {
                m_anima.Play("DuDie");
            }
    }
    private void OnCollisionStay2D(Collision2D collision)
    {
        // Repeats the death on every step of contact, so touching a hazard is caught even when it
        // began earlier.
        if (collision.collider.tag == "trap" || collision.collider.tag == "worm" || collision.collider.tag == "lava")
            if (this.gameObject.tag == "Fox")
            {
                m_anima.Play("Die");
                FC.enabled = false;
                m_col.isTrigger = true;
                isUnTime = false;

                GameManager.Instance.IsDying = true;
            }
            else
            {
                m_anima.Play("DuDie");
            }
    }


    /// <summary>
    /// A jump is only taken when grounded, and the velocity is zeroed first so the force starts
    /// from rest. Input sets velocity along x when dire is 0 and along y when dire is 1 or 2, plus
    /// SpeedPlus. For example, inputX 1 on a platform with speedplus 2 gives 1·3.5+2 = 5.5.
    /// </summary>
    public void Move(bool jump, float inputX)
    {
        if (jump && this.isGrounded == true)
        {
            m_rigid.velocity = new Vector2(0, 0);
            m_rigid.AddForce(JumpForce);
            m_anima.SetBool("Jump", true);
            // Rigidbody의 addForce 함수 == 점프할 힘, 이 벡터에 해당하는 만큼 점프한다. 캐릭터에 가해지는 모든 힘과 합쳐져서 캐릭터에게 전달
            // 단위 - &그냥 숫자&로 입력하면 아주 작은 숫자로 인식한다 (kg =>> .....g)
        }
        // 최종 결과 값
        move = inputX * MoveSpeed;

        //방향 전환 시키기

        if (dire == 1)
        {
            if (move > 0f)
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else if (move < 0f)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            m_rigid.velocity = new Vector2(m_rigid.velocity.x, move + SpeedPlus);
        }
        else if (dire == 2)
        {
            if (move > 0f)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else if (move < 0f)
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            m_rigid.velocity = new Vector2(m_rigid.velocity.x, move + SpeedPlus);
        }
        else
        {
            if (move > 0f)
            {
                // The flip only fires when the scale is exactly ±1. It keeps the y scale, which
                // copies made upside down carry as -1.
                if (transform.localScale.x == -1f) transform.localScale = new Vector3(1f, transform.localScale.y, 1f);
            }
            else if (move < 0f)
            {
                if (transform.localScale.x == 1f) transform.localScale = new Vector3(-1f, transform.localScale.y, 1f);
            }
            m_rigid.velocity = new Vector2(move + SpeedPlus, m_rigid.velocity.y);
        }

        m_anima.SetFloat("MoveSpeed", Mathf.Abs(move));
    }

    public void DoOp(bool op)
    {
        if(op)
        {
            
            
            // Entering marks opname in PlayerPrefs, disables control and stops input motion
            // through Move(false, 0). It then fades and loads the scene named after the door
            // object.
            if(!string.IsNullOrEmpty(enterName) && canIn)
            {

                PlayerPrefs.SetInt(opname, 1);

                SetAudio(0);

                FC.enabled = false;

                Move(false, 0f);

                StartCoroutine(FadeIn(enterName));
            }
            // The door, switch and mirror checks are independent, so one press can trigger several
            // of them.
            if(!string.IsNullOrEmpty(switchName))
            {
                SwitchChange();
            }
            if(!string.IsNullOrEmpty(mirrorName))
            {
                Duplicate();
            }
        }
    }
    void SwitchChange()
    {
        // Every switch sharing the touched name is flipped by negating its x scale, each with
        // sound 3.
        var finds = GameObject.FindGameObjectsWithTag("switch");

        for (int i =0;i<finds.Length;i++)
        {
            if(finds[i].name == switchName)
            {
                SetAudio(3);
                finds[i].transform.localScale = new Vector2(-1* finds[i].transform.localScale.x, finds[i].transform.localScale.y);
            }
        }
    }
    void Duplicate()
    {
        GameObject obj = GameObject.Find(mirrorName);
        Mirror mir = obj.GetComponent<Mirror>();

        // A mirror makes one copy at a time. canDu stays false and the sprite shows broken until
        // that copy dies in DestroyDu.
        if (mir.canDu && !mir.target)
        {
            Transform du = mir.duMirror.transform;
            mir.canDu = false;
            SpriteRenderer img = obj.GetComponent<SpriteRenderer>();
            img.sprite = Resources.Load("Mirror/broken", typeof(Sprite)) as Sprite;
            obj.GetComponent<AudioSource>().Play();

            // The partner mirror's dire picks the copy's orientation. Case 1 is upright, case 2
            // has gravity and jump inverted, and cases 3 and 4 are rotated with gravityScale 0 and
            // FoxData.dire 1 or 2. Each copy is placed at z -1.
            switch(du.GetComponent<Mirror>().dire)
            {
                case 1:
                    GameObject dul = Instantiate(gameObject, new Vector3(du.position.x, du.position.y, -1), Quaternion.identity);
                    dul.transform.localScale = new Vector3(transform.localScale.x, 1, 1);
                    dul.GetComponent<Rigidbody2D>().gravityScale = 1;
                    dul.GetComponent<FoxData>().JumpForce = new Vector3(0, 300, 0);
                    dul.tag = wname == "World5" ? "dul" : "du";
                    // The copy is parented under "<mirror>Holder"; DestroyDu relies on this to find
                    // the mirror again.
                    dul.transform.SetParent(GameObject.Find(mirrorName + "Holder").transform);
                    break;
                case 2:
                    dul = Instantiate(gameObject, new Vector3(du.position.x, du.position.y, -1), Quaternion.identity);
                    dul.transform.localScale = new Vector3(transform.localScale.x, -1, 1);
                    dul.GetComponent<Rigidbody2D>().gravityScale = -1;
                    dul.GetComponent<FoxData>().JumpForce = new Vector3(0, -300, 0);
                    dul.tag = wname == "World5" ? "dul" : "du";
                    dul.transform.SetParent(GameObject.Find(mirrorName + "Holder").transform);
                    break;
                case 3:
                    dul = Instantiate(gameObject, new Vector3(du.position.x, du.position.y, -1), Quaternion.Euler(0,0,270));
                    dul.GetComponent<Rigidbody2D>().gravityScale = 0;
                    dul.GetComponent<FoxData>().JumpForce = new Vector3(300, 0, 0);
                    dul.GetComponent<FoxData>().dire = 1;
                    dul.tag = wname == "World5" ? "dul" : "du";
                    dul.transform.SetParent(GameObject.Find(mirrorName + "Holder").transform);
                    break;
                case 4:
                    dul = Instantiate(gameObject, new Vector3(du.position.x, du.position.y, -1), Quaternion.Euler(0, 0, 90));
                    dul.GetComponent<Rigidbody2D>().gravityScale = 0;
                    dul.GetComponent<FoxData>().JumpForce = new Vector3(-300, 0, 0);
                    dul.GetComponent<FoxData>().dire = 2;
                    dul.tag = wname == "World5" ? "dul" : "du";
                    dul.transform.SetParent(GameObject.Find(mirrorName + "Holder").transform);
                    break;
            }
        }
    }


    private void UnTime()
    {
        // g falls by 0.5 per second from 1 to below -1 and then jumps back to 1. The green channel
        // is |g|, so the tint goes from white to magenta and back over about 4 seconds.
        if(g<=1 && g>=-1)
        {
            g -= (0.5f) * Time.deltaTime;
        }
        if(g<-1)
        {
            g = 1;
        }
        
        img.color = new Color(1, Mathf.Abs(g), 1, 1);

    }
    float g = 1f;


    public void SetAudio(int index)
    {
        _audio.clip = AudioClips[index];
        _audio.Play();
    }

    IEnumerator FadeIn(string name)
    {
        // The wait length comes from calling Fade(1) on the FadeScene prefab's SceneFadeInOut, and
        // the scene is loaded once it has passed.
        Instantiate(FadeScene, new Vector2(0, 0), Quaternion.identity);
        float time = FadeScene.GetComponent<SceneFadeInOut>().Fade(1);
        yield return new WaitForSeconds(time);
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
    }

    /// <summary>
    /// Disables control, makes the collider a trigger, plays the particle system on child 3 and
    /// removes the copy one second later.
    /// </summary>
    public void DuDie()
    {
        FC.enabled = false;
        m_col.isTrigger = true;
        transform.GetChild(3).GetComponent<ParticleSystem>().Play();
        StartCoroutine(DestroyDu());
    }

    IEnumerator DestroyDu()
    {
        yield return new WaitForSeconds(1f);
        // The mirror is found from the first eight characters of the parent's name. For example, a
        // parent named "Mirror01Holder" leads to "Mirror01", so mirror names must be eight
        // characters long.
        string mirname = transform.parent.name.Substring(0, 8);
        GameObject go = GameObject.Find(mirname);
        go.GetComponent<Mirror>().canDu = true;
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        sr.sprite = Resources.Load("Mirror/mirror", typeof(Sprite)) as Sprite;
        Destroy(gameObject);
    }
}
