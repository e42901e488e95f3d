using UnityEngine;

public class NGUIUtill
{
    public enum Scalling
    {
        Fill,
        Fill_Cropped
    }

    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// relativeSize is in font units. For example, a relativeSize.x of 3.5 at fontSize 20 gives 70.
    /// </summary>
    public static float GetLabelWidth(UILabel label, float fontSize)
    {
        Vector2 v2 = label.relativeSize;
        float width = v2.x * fontSize;
        return width;
    }

    public static float GetLabelHeight(UILabel label, float fontSize)
    {
        Vector2 v2 = label.relativeSize;
        float height = v2.y * fontSize;
        return height;
    }



    /// <summary>
    /// Returns the reciprocal of the product of ancestor x/y scales, stopping before the first
    /// ancestor with a Camera. tr's own scale is excluded and z stays 1. For example, parents at
    /// 0.5 and 2 give 1/0.5 * 1/2 = 1. A zero parent scale yields infinity.
    /// </summary>
    public static Vector3 GetWorldScale(Transform tr)
    {
        Transform p = tr.parent;
        Vector3 worldScale = new Vector3(1, 1, 1);
        while(p != null)
        {
            if(p.GetComponent<Camera>() != null)
            {
                break;
            }
            

            worldScale.x = worldScale.x * (1 / p.transform.localScale.x);
            worldScale.y = worldScale.y * (1 / p.transform.localScale.y);

            p = p.parent;
        }

        return worldScale;
    }

    /// <summary>
    /// Only Fill changes the scale. Any other value leaves the object as it is.
    /// </summary>
    public static void GameObjectScreenFill(GameObject gameObject, Scalling scalling)
    {
        // Fill측정한 비율로 object 크기를 조정한다.
        if(scalling == Scalling.Fill)
        {
            // Local scale is chosen so the world size equals the screen in pixels. For example, a
            // width of 1280 under a 0.5 parent gives a local x of 2560.
            Vector3 localScale = new Vector3(Screen.width, Screen.height, 1);
            Vector3 scale = NGUIUtill.GetWorldScale(gameObject.transform);

            localScale.x = localScale.x * (float)scale.x;
            localScale.y = localScale.y * (float)scale.y;

            gameObject.transform.localScale = localScale;
        }
    }


    // device.width - 화면에 출력되는 너비를 반환한다. (top, bottom 버튼을 제외한 너비)
    // Screen.width - 화면에 출력되는 너비 + top, bottom 버튼영역을 포함한 Device에서 출력되는 너비를 반환한다.

    // Screen.resolution.width - device에 지정 설정된 값을 반환한다.
    // resolution 또한, device(안드로이드) 설정변경에 실시간으로 반영이 되지는 않는다.

    // 결국 상황 정보를 알려면, Screen.width를 사용해야 한다. 
    // 왜냐? 시스템 변화 Event를 받지 못하기 때문이다. 
    public static void ResizeUI(GameObject gameObject, Orientation direction, float defaultSceenWidth, float defaultSceenHeight)
    {
        // For example, a Screen.width of 1920 over a default of 1280 gives 1.5. The current scale
        // is multiplied, so repeated calls compound. A default of zero gives infinity.
        float ratio;
        
        // Orientation direction에 현재 사용 하는 방향에 대해 판단하기. 
        if(direction == Orientation.Horizontal)
        {
            // 현재 화면 너비의 비율을 구한다.
            ratio = Screen.width / defaultSceenWidth;
        }
        else
        {
            // 현재 화면 높이의 비율을 구한다.
            ratio = Screen.height / defaultSceenHeight;
        }

        // 구한 화면 비율의 정도에 따라 보이는 대상을 조정 한다.
        Vector3 scale = gameObject.transform.localScale;
        gameObject.transform.localScale = new Vector3(scale.x * ratio, scale.y * ratio, scale.z * ratio);
    }
}
