/*
 * Runs on the scene camera and does two jobs each frame. Buildings hit by a ray from the camera
 * toward a point near its parent switch to a tinted alpha shader and switch back once no longer
 * hit, tracked through two renderer lists; a trigger collider on the camera does the same for
 * objects inside it. For every other pooled hole it keeps a UI arrow pointing from the local
 * player toward it, shown only while that hole is alive and off-screen. GameStart and GameOver
 * allow and clear these arrows.
 */
using System.Collections.Generic;
using UnityEngine;
using KEngine;
using UnityEngine.UI;
using BlackHole;

/// <summary>
/// 透明度摄像机脚本
/// </summary>
public class CameraBehaviour : MonoBehaviour
{
    public Vector3 rayOffset;

    public GameObject arrowPrefab;
    public int arrowOffset;
    public Color32 color = new Color32(112, 124, 174, 61);
    [Range(0, 100)]
    public float distancePercent = 80;

    private Transform _transform;
    private Camera _camera;
    private Transform _player;

    private List<MeshRenderer> _currentRends;
    private List<MeshRenderer> _lastRends;

    private RectTransform _canvasRT;
    // 保存已经生成的箭头UI
    private Dictionary<BasePlayer, GameObject> _dict = new Dictionary<BasePlayer, GameObject>();
    private bool _respawnArrow = true;
    void Start()
    {
        _transform = transform;
        _camera = GetComponent<Camera>();
        // The ray target is taken from the camera's parent, so the camera must be parented under
        // the followed rig.
        _player = _transform.parent;

        _currentRends = new List<MeshRenderer>();
        _lastRends = new List<MeshRenderer>();

        // 增加碰撞检测 在画到游戏画面上时候修改材质的Alpha
        gameObject.AddComponent<BoxCollider>().isTrigger = true;
        if (arrowPrefab == null) // 初始化箭头预制件
            arrowPrefab = Resources.Load<GameObject>("Prefabs/Arrow");

        // 游戏开始的时候就立即生成箭头
        EventControl.AddListener<int>(this, "GameStart", OnGameStart);
        EventControl.AddListener(this, "GameOver", OnGameOver);
        _canvasRT = KEngine.UiRoot.uiRoot.UiCanvas.Canvas.GetComponent<RectTransform>();
    }

    private void OnDestroy()
    {
        // Destroys the arrows so none remain on the canvas after the camera is gone.
        OnGameOver();
        EventControl.RemoveListener(this);
    }

    private void OnGameStart(int value)
    {
        _respawnArrow = true;
    }

    private void OnGameOver()
    {
        // Stops Update from creating arrows until the next GameStart.
        _respawnArrow = false;
        // 删除箭头并清楚字典
        foreach (var item in _dict)
        {
            Destroy(item.Value);
        }
        _dict.Clear();
    }

    /// <summary>
    /// 当碰撞体处在trigger里面
    /// </summary>
    void OnTriggerStay(Collider c)
    {
        SetAlpha(c.transform, true);
    }
    /// <summary>
    /// 当碰撞体离开trigger
    /// </summary>
    void OnTriggerExit(Collider c)
    {
        SetAlpha(c.transform, false);
    }

    /// <summary>
    /// 改变透明度
    /// </summary>
    /// <param name="t"></param>
    /// <param name="alpha"></param>
    void SetAlpha(Transform t, bool alpha)
    {
        // Reading rend.materials gives the renderer its own material instances, so objects sharing
        // a material are not changed. Turning alpha off swaps only the shader back and keeps the
        // tint colour.
        MeshRenderer[] rends = t.GetComponentsInChildren<MeshRenderer>();
        if (rends != null)
        {
            foreach (var rend in rends)
            {
                Material[] materials = rend.materials;
                var shaderName = alpha ? "Mobile/Diffuse Alpha" : "Mobile/Diffuse";
                foreach (var mat in materials)
                {
                    mat.shader = Shader.Find(shaderName);
                    if (alpha)
                    {
                        mat.color = color;
                    }
                }
            }
        }
    }

    void Update()
    {
        #region 遮挡物透明
        // 构造一条射线作为摄像机视线射线ray(按照abstance长度发射一条射线) 
        Vector3 pOffset = _player.position + rayOffset;
        Vector3 direction = pOffset - _transform.position;
        // 获得摄像机与player的长度s1
        float nowLen = Vector3.Distance(_transform.position, pOffset);
        // 将abstance变为摄像机与player的一定长度percent
        // length * q = s1 -> length = s1/q,q=percent/100
        // 计算长度l1/p_d
        float abstance = nowLen / 100f * distancePercent;
        // Example: with the target 40 units away and distancePercent 80, abstance is 32 and p_d
        // lies 32 units along the line, so the ray covers the first 80% of the distance.
        Vector3 p_d = _transform.position + (abstance / nowLen) * direction;

        // 获得新摄像机与原长度s2
        float noLen = Vector3.Distance(_transform.position, p_d);

        // 摄像机与player之间检测碰撞射线
        RaycastHit[] hits = Physics.RaycastAll(_transform.position, direction, noLen);
        // 遍历所有碰撞到的对象
        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit hit = hits[i];
            Collider col = hit.collider;

            string tag = col.gameObject.tag;
            // Only the hit object's own MeshRenderer is recorded, though SetAlpha fades all of its
            // children.
            if (tag == "building")
            {
                SetAlpha(hit.transform, true);
                MeshRenderer rend = hit.transform.GetComponent<MeshRenderer>();
                if (rend && !_currentRends.Contains(rend))
                {
                    _currentRends.Add(rend);
                }
            }
        }

        // Renderers faded last frame but not hit now are restored and dropped, walking backwards
        // so RemoveAt keeps indices valid; destroyed renderers are only dropped.
        for (int i = _lastRends.Count - 1; i >= 0; i--)
        {
            MeshRenderer rend = _lastRends[i];
            if (!_currentRends.Contains(rend))
            {
                if (rend)
                {
                    SetAlpha(rend.transform, false);
                }
                _lastRends.RemoveAt(i);
            }
        }

        // _lastRends now includes every renderer hit this frame for next frame's comparison.
        _lastRends.AddRange(_currentRends);

        _currentRends.Clear();
        #endregion

        #region 箭头指示玩家方向
        var player = SceneMgr.Instance.Player;
        if (player == null || PlayerPool.GetPlayers().Count < 1)
        {
            return;
        }

        foreach (var item in PlayerPool.GetPlayers())
        {
            if (item.Equals(player))
            {
                continue;
            }

            // One arrow per hole, tinted with its SkinColor and made the first canvas child so it
            // draws behind the other UI.
            if (!_dict.ContainsKey(item) && _respawnArrow)
            {
                // 创建箭头UI
                GameObject go = Instantiate(arrowPrefab, KEngine.UiRoot.uiRoot.UiCanvas.transform);
                go.transform.SetAsFirstSibling();
                go.GetComponentInChildren<Image>().color = item.SkinColor;
                _dict.Add(item, go);
            }

            // _dict is either empty after GameOver or holds every hole seen here, so the indexer
            // below finds item.
            if (_dict != null && _dict.Count > 0)
            {
                if(item.IsDead)
                {
                    _dict[item].SetActive(false);
                }
                else
                {
                    SetOthersAt(player.transform.position, item.transform.position, _dict[item]);

                    // 如果不在视野范围内（判断其他玩家是否在视野范围内）
                    bool isInViewport = IsInViewport(item.transform.position);
                    // The arrow is visible only while the hole is outside the camera view.
                    _dict[item].SetActive(!isInViewport);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 设置其他玩家位置--当前玩家始终保持在地图中心
    /// </summary>
    void SetOthersAt(Vector3 playerPos, Vector3 otherPos, GameObject ui)
    {
        // 计算方向--先计算旋转角度再计算UI位置
        Vector3 dir = new Vector3(otherPos.x, 0, otherPos.z) - new Vector3(playerPos.x, 0, playerPos.z);
        dir = new Vector3(dir.x, dir.z, 0);
        float angle = Vector3.Angle(Vector3.up, dir);
        Vector3 cross = Vector3.Cross(Vector3.up, dir);
        // 通过叉乘获取方向系数
        angle *= Mathf.Sign(Vector3.Dot(cross, Vector3.forward));
        ui.transform.eulerAngles = new Vector3(0, 0, angle);

        // 箭头最大显示范围
        float maxDis = _canvasRT.sizeDelta.x * 0.5f;
        float disH = _canvasRT.sizeDelta.y * 0.5f;
        // 箭头显示
        dir = dir.normalized * (maxDis > disH ? maxDis + arrowOffset : disH + arrowOffset);
        if (dir.x > maxDis) dir.x = maxDis;
        if (dir.x < -maxDis) dir.x = -maxDis;
        if (dir.y > disH) dir.y = disH;
        if (dir.y < -disH) dir.y = -disH;
        ui.GetComponent<RectTransform>().anchoredPosition3D = dir;
    }

    /// <summary>
    /// 过滤玩家不在视野范围内的情况
    /// </summary>
    bool IsInViewport(Vector3 worldPos)
    {
        // 世界位置-视口坐标点
        Vector3 view = _camera.WorldToViewportPoint(worldPos);
        Vector3 dir = (worldPos - _transform.position).normalized;
        float dot = Vector3.Dot(_transform.forward, dir);//判断物体是否在相机前面

        // dot > 0 excludes points behind the camera, whose viewport coordinates can still fall
        // within 0 to 1.
        if (dot > 0 && view.x >= 0 && view.x <= 1 && view.y >= 0 && view.y <= 1)
            return true;
        else
            return false;
    }
}
