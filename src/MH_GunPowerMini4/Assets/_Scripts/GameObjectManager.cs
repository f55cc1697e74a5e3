/*
 * Static helpers for Unity scenes. They parent and reset transforms, pick the object under a
 * screen point using 2D physics, 3D physics or a canvas GraphicRaycaster, instantiate a prefab
 * scaled from Config values, toggle active state, and flip rotation about one axis. They also
 * find, filter, count, disable or destroy direct children. The methods keep no state, and some
 * build on others: ActivateOrDisableClickedObject2D uses GetClickedObject2D, and
 * GameObjectSiblingActiveChange uses ObjectInvertActivate. Child helpers look only at direct
 * children in sibling order, and most report bad input through MHUtils.LogError and return false,
 * null or 0 instead of throwing.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class GameObjectManager
{
    /// <summary>
    /// Moves child under parent and resets its local position, rotation and scale, so it sits
    /// exactly at the parent's origin. It also copies the parent's layer, so cameras and raycasts
    /// that filter by layer treat both the same. If either argument is null nothing changes and
    /// child is returned as given.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject child)
    {
        if (parent != null && child != null)
        {
            Transform t = child.transform;
            t.SetParent(parent.transform);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            child.layer = parent.layer;
        }
        return child;
    }

    /// <summary>
    /// Creates an empty GameObject with an Image and attaches it through AddChild. It returns true
    /// even when go is null, and in that case the new object stays at the scene root.
    /// </summary>
    public static bool AddButton(GameObject go)
    {
        GameObject buttonObject = new GameObject();
        buttonObject.AddComponent<Image>();
        AddChild(go, buttonObject);
        return true;
    }

    public static GameObject GetClickedObject2D(Vector2 vInputVector, Camera camera)
    {
        GameObject returnObject = null;

        // 마우스로 부터 시작되는 광선 충돌체 정보
        RaycastHit2D hitInfo = Physics2D.Raycast(camera.ScreenToWorldPoint(vInputVector ), Vector2.zero, 0f);

        // A zero direction with zero distance tests only the world point under the input, so this
        // finds a 2D collider overlapping that point. RaycastHit2D converts to true only when a
        // collider was hit.
        if (hitInfo)
        {
            returnObject = hitInfo.collider.gameObject;
        }

        return returnObject;
    }

    public static GameObject[] GetClickedObjects2D(Vector2 vInputVector, Camera camera)
    {
        GameObject[] returnObject = null;

        // 마우스로 부터 시작되는 광선 충돌체 정보
        RaycastHit2D[] hitInfo = Physics2D.RaycastAll(camera.ScreenToWorldPoint(vInputVector), Vector2.zero, 0f);

        if (hitInfo == null)
        {
            return null;
        }

        // An empty hit array gives null rather than an empty array, so callers must check for
        // null.
        if (hitInfo.Length < 1)
        {
            return null;
        }

        // Results keep the order Physics2D.RaycastAll returned, and an object with several
        // colliders at the point appears once per collider.
        returnObject = new GameObject[hitInfo.Length];

        for (int i =0; i< hitInfo.Length; ++i)
        {
            returnObject[i] = hitInfo[i].collider.gameObject;
        }

        return returnObject;
    }


    public static GameObject GetClickedObject3D(Vector2 vInputVector, Camera camera)
    {
        GameObject returnObject = null;

        // 마우스로 부터 시작되는 광선 충돌체 정보
        RaycastHit hitInfo;

        // The ray runs from the camera through the screen point with no length limit, and only the
        // first 3D collider it hits is returned.
        if (Physics.Raycast(camera.ScreenPointToRay(vInputVector), out hitInfo, float.PositiveInfinity))

        {

            if (hitInfo.collider != null)
            {
                returnObject = hitInfo.collider.gameObject;
            }

        }

        return returnObject;
    }

    public static GameObject GetClickedObjectUIInCanvas(Vector2 vInputVector, string sCanvasName)
    {
        GameObject returnObject = null;

        // The canvas is looked up by name on every call and must exist and carry a
        // GraphicRaycaster, otherwise this line throws.
        GraphicRaycaster gr = GameObject.Find(sCanvasName).GetComponent<GraphicRaycaster>();


        //Set up the new Pointer Event
        UnityEngine.EventSystems.PointerEventData pointerEventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        //Create a list of Raycast Results

        List<UnityEngine.EventSystems.RaycastResult> listRaycastResults = new List<UnityEngine.EventSystems.RaycastResult>();

        //Raycast using the Graphics Raycaster and mouse click position

        pointerEventData.position = vInputVector;
        // The raycaster fills listRaycastResults with the UI elements of this canvas found under
        // the given screen position.
        gr.Raycast(pointerEventData, listRaycastResults);

        //Evaluate the results 

        foreach (UnityEngine.EventSystems.RaycastResult rayResult in listRaycastResults)
        {
            // Only elements that also carry a BoxCollider2D count. Each match overwrites the
            // previous one, so the last matching entry in the result list is returned, and every
            // match is logged.
            if (rayResult.gameObject != null && rayResult.gameObject.GetComponent<BoxCollider2D>())
            {
                MHUtils.LogError("Hit " + rayResult.gameObject.name);
                returnObject = rayResult.gameObject;
            }
        }

        return returnObject;
    }

    /// <summary>
    /// Instantiates a copy of createObject, parents it if a parent is given, places it at vPosition
    /// in local space and scales it from Config values.
    /// </summary>
    public static bool CreateGameObject( GameObject parent, GameObject createObject, Vector3 vPosition)
    {
        GameObject newObject = null;

        if (createObject == null)
            return false;

        newObject = GameObject.Instantiate(createObject);
        Transform t = newObject.transform;

        if(parent != null)
        {
            t.SetParent(parent.transform);
        }

        if (newObject == null)
        {
            MHUtils.LogError("Failed to create object.");
            return false;
        }

        t.localRotation = Quaternion.identity;
        if (parent != null)
            newObject.layer = parent.layer;
        t.localPosition = vPosition;

        int targetType = Config.Instance.GetValueInt("type"); //GPC 2~4 : 0, GPC fast : 1
        int nMoSize = Config.Instance.GetValueInt("nMoSize");

        // For example, nMoSize 32 gives a factor of 1 and nMoSize 64 gives 0.5, so a larger
        // nMoSize shrinks the object.
        float fValueOfTarget = (32.0f / nMoSize);

        // With shotpointsize 60 and nMoSize 32 this gives 60 * 0.02 * 1 = 1.2 on all three axes.
        float size = Config.Instance.GetValueInt("shotpointsize") * (0.02f) * fValueOfTarget;

        t.localScale = new Vector3(size, size, size);

        // The first child is counter-scaled only when the root scale exceeds 1, and the object
        // must then have at least one child. Continuing the example, size 1.2 with targetType 0
        // gives 1.72 - 1.2 = 0.52. With targetType 1 it gives 1.28 - 1.2 = 0.08, which falls below
        // the 0.2 floor.
        if( size > 1f)
        {
            t = t.GetChild(0).transform;

            if (targetType == 1)
                size = 1280 / 1000f - size;
            else if (targetType == 0)
                size = 1720 / 1000f - size;
            else
                size = 2000 / 1000f - size;

            // The child's scale is held at 0.2 or more, so a large root scale never drives it to
            // zero or a negative value.
            if (size > 0.2f)
            {
                t.localScale = new Vector3(size, size, size);
            }
            else
            {
                t.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            }
        }

        return true;
    }

    /// <summary>
    /// The Vector3 input narrows to a Vector2 on the call below, dropping z. An inactive object's
    /// collider takes no part in physics and cannot be hit, so in practice this switches the hit
    /// object off.
    /// </summary>
    public static bool ActivateOrDisableClickedObject2D(Vector3 vInputVector, Camera camera)
    {
        GameObject target = GetClickedObject2D(vInputVector, camera);

        if (target == null)
        {
            MHUtils.LogError("No activation setting target.");
            return false;
        }

        if (target.activeSelf)
        {
            target.SetActive(false);
        }
        else
        {
            target.SetActive(true);
        }

        return true;
    }

    /// <summary>
    /// Flips activeSelf only, so a child under an inactive parent can be switched on here and still
    /// stay hidden in the hierarchy.
    /// </summary>
    public static bool ObjectInvertActivate(GameObject activeObject)
    {
        if (activeObject == null)
        {
            MHUtils.LogError("No activation setting target.");
            return false;
        }

        if (activeObject.activeSelf)
        {
            activeObject.SetActive(false);
        }
        else
        {
            activeObject.SetActive(true);
        }

        return true;
    }

    /// <summary>
    /// Reads world-space Euler angles and adds 180 degrees to the named one, wrapping with % 360;
    /// for example, x = 270 becomes 450 % 360 = 90. The axis name is compared case-sensitively and
    /// must be exactly x, y or z.
    /// </summary>
    public static bool InvertByAxis(GameObject gameObject, string rotationAxis)
    {
        if (gameObject == null)
        {
            MHUtils.LogError("You can't do without object.");
            return false;
        }

        if (rotationAxis == null)
        {
            MHUtils.LogError("If the axis is null, it will not work.");
            return false;
        }

        Transform t = gameObject.transform;

        float x = t.rotation.eulerAngles.x;
        float y = t.rotation.eulerAngles.y;
        float z = t.rotation.eulerAngles.z;

        if(rotationAxis.Equals("x"))
        {
            t.rotation = Quaternion.Euler((x + 180f) % 360f, y, z);
        }
        else if(rotationAxis.Equals("y"))
        {
            t.rotation = Quaternion.Euler(x, (y + 180f) % 360f, z);
        }
        else if(rotationAxis.Equals("z"))
        {
            t.rotation = Quaternion.Euler(x, y, (z + 180f) % 360f);
        }
        else
        {
            MHUtils.LogError("Not the name of the correct axis.(Write one of x, y, or z in lowercase.)");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Toggles gameObject and then the sibling directly after it. gameObject must not be null and
    /// must have a parent, since t.parent is read without a check.
    /// </summary>
    public static void GameObjectSiblingActiveChange(GameObject gameObject)
    {
        ObjectInvertActivate(gameObject);

        Transform t = gameObject.transform;
        // With three children and gameObject at index 2, 3 <= 3 is true, so the last child toggles
        // alone.
        if (t.parent.childCount <= (t.GetSiblingIndex() + 1))
            return;
        ObjectInvertActivate(t.parent.GetChild(t.GetSiblingIndex()+1).gameObject);
    }

    /// <summary>
    /// Searches direct children in sibling order and returns the first whose name contains name as
    /// a case-sensitive substring. It logs an error and returns null when parent is null, has no
    /// children or nothing matches.
    /// </summary>
    public static GameObject GetFirstChildToHaveString(GameObject parent, string name)
    {
        GameObject returnObject = null;
        Transform t = parent != null ? parent.transform : null;

        if(parent == null)
        {
            MHUtils.LogError("Parents cannot be null.");
            return returnObject;
        }

        if(t.childCount <= 0)
        {
            MHUtils.LogError("There are no child objects in this parent object.");
            return returnObject;
        }

        for(int i = 0; i < t.childCount; ++i)
        {
            if (t.GetChild(i).gameObject.name.Contains(name))
            {
                return returnObject = t.GetChild(i).gameObject;
            }
        }

        MHUtils.LogError("There is no object with corresponding string.");
        return null;
    }

    /// <summary>
    /// Returns every direct child whose name contains name, or every child when name is the default
    /// empty string. A null parent gives null, while a parent without children gives an empty list.
    /// </summary>
    public static List<GameObject> GetChildObjectsByName(GameObject parent, string name = "")
    {
        List<GameObject> gameObjects = new List<GameObject>();
        Transform t = parent != null ? parent.transform : null;

        if (parent == null)
        {
            MHUtils.LogError("Parent object cannot be null.");
            return null;
        }

        for (int i = 0; i < t.childCount; ++i)
        {
            if (name != "")
            {
                if (t.GetChild(i).gameObject.name.Contains(name))
                {
                    gameObjects.Add(t.GetChild(i).gameObject);
                }
            }
            else
            {
                gameObjects.Add(t.GetChild(i).gameObject);
            }

        }

        return gameObjects;
    }

    public static void AllChildDestroy(GameObject parent)
    {

        if (parent == null )
        {
            return;
        }

        Transform transform = parent.transform;

        if (transform.childCount <= 0)
        {
            return;
        }

        // Destroy takes effect only at the end of the frame, so childCount stays the same during
        // this loop and each index reaches a different child. The children remain present until
        // then.
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.childCount <= 0)
            {
                return;
            }

            GameObject.Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 자식 오브젝트 중, 파라미터로 받은 오브젝트만 활성화 시키고, 나머지 오브젝트는 비활성화 시킵니다. 
    /// sChild가 null일 경우, 모든 자식 객체를 비활성화 합니다. 
    /// </summary>
    public static bool ChildDisable(GameObject parent, string sChild = null)
    {

        if (parent == null)
        {
            MHUtils.LogError("Parent object cannot be null.");
            return false;
        }

        Transform transform = parent.transform;

        if (transform.childCount <= 0)
        {
            MHUtils.LogError("This parent object have no child object.");
            return false;
        }

        // Names are matched exactly and case-sensitively. Every child named sChild is activated,
        // duplicates included, and all others are deactivated; with a null sChild every child is
        // switched off.
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.childCount <= 0)
            {
                MHUtils.LogError("This parent object have no child object.");
                return false;
            }

            if (sChild != null && transform.GetChild(i).gameObject.name.Equals(sChild))
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        return true;
    }

    /// <summary>
    /// 자식 오브젝트 중 활성화 되어 있는 오브젝트 수를 반환합니다.
    /// IsHierarchy가 (Hierarchy 뷰에서 처럼)true이면, 부모 오브젝트가 비활성일 경우 활성화 여부를 찾지 않습니다.
    /// IsHierarchy가 (애니메이션 파일처럼)false이면, 부모 오브젝트가 비활성일 경우에도 활성화 여부를 찾습니다. 
    /// </summary>
    public static int GetActiveChildCount(GameObject parent, bool IsHierarchy = false)
    {
        // A null or childless parent returns 0, just like a parent whose children are all
        // inactive, so the result cannot tell these cases apart.
        int ret = 0;
        if (parent == null)
        {
            MHUtils.LogError("Parent object cannot be null.");
            return 0;
        }

        Transform tf = parent.transform;

        if (tf.childCount <= 0)
        {
            MHUtils.LogError("This parent object have no child object.");
            return 0;
        }

        for (int i = 0; i < tf.childCount; ++i)
        {
            if (IsHierarchy)
            {
                if (tf.GetChild(i).gameObject.activeInHierarchy)
                    ++ret;
            }
            else
            {
                if (tf.GetChild(i).gameObject.activeSelf)
                    ++ret;
            }
        }
        return ret;
    }

    /// <summary>
    /// (GetActiveChildCount) 자식 오브젝트 중 활성화 되어 있는 오브젝트들을  List에 저장하여 반환합니다.
    /// IsHierarchy가 (Hierarchy 뷰에서 처럼)true이면, 부모 오브젝트가 비활성일 경우 활성화 여부를 찾지 않습니다.
    /// IsHierarchy가 (애니메이션 파일처럼)false이면, 부모 오브젝트가 비활성일 경우에도 활성화 여부를 찾습니다. 
    /// </summary>
    public static List<GameObject> GetActiveChildGameObject(GameObject parent, bool IsHierarchy = false)
    {
        // Unlike the count version, a null or childless parent returns null, while a parent whose
        // children are all inactive gives an empty list.
        List<GameObject> ret = new List<GameObject>();

        if (parent == null)
        {
            MHUtils.LogError("Parent object cannot be null.");
            return null;
        }

        Transform tf = parent.transform;

        if (tf.childCount <= 0)
        {
            MHUtils.LogError("This parent object have no child object.");
            return null;
        }

        for (int i = 0; i < tf.childCount; ++i)
        {
            if (IsHierarchy)
            {
                if (tf.GetChild(i).gameObject.activeInHierarchy)
                    ret.Add(tf.GetChild(i).gameObject);
            }
            else
            {
                if (tf.GetChild(i).gameObject.activeSelf)
                    ret.Add(tf.GetChild(i).gameObject);
            }
        }
        return ret;
    }

}
