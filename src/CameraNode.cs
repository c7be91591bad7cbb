/*
 * A camera path node that holds a framing size and a follow distance and blends them along its
 * segment toward the next node. Both query methods take a distance measured from this node. A
 * distance outside the segment is passed on to the neighbouring node with the distance rebased; at
 * the first and last nodes it is clamped instead.
 */
using UnityEngine;
using Assets.Code.Tentacles2Touch.Core;

/// <summary>
/// This script should be attached to the nodes on the camera path.
/// </summary>
public class CameraNode : CurveNode, IPreBuildOptimizable
{
    private CameraNode previousCameraNode
    {
        get
        {
            return previousNode as CameraNode;
        }
    }
    
    private CameraNode nextCameraNode
    {
        get
        {
            return nextNode as CameraNode;
        }
    }
    
    
    public float followDistance;
    public Vector2 framingSize = new Vector2(30f, 20f);
    
    public void OnPreBuildOptimize()
    {
        transform.localScale = Vector3.one;
    }
    
    
    public Vector2 FramingSizeFromLocalPathPosition(float localDistance)
    {
        if(localDistance < 0f)
        {
            // A negative distance moves to the previous segment. For example, -2 with a previous
            // segment of 10 becomes 8 there. The first node clamps the distance to 0.
            if(!isFirst)
                return previousCameraNode.FramingSizeFromLocalPathPosition(previousNode.distanceToNext + localDistance);
            else
                return FramingSizeFromLocalPathPosition(0f);
        }
        
        if(localDistance > distanceToNext)
        {
            if(!isLast)
                return nextCameraNode.FramingSizeFromLocalPathPosition(localDistance - distanceToNext);
            else
                return FramingSizeFromLocalPathPosition(distanceToNext);
        }
        
        
        Vector2 result = framingSize;
        
        // The last node has no next value, so it returns its own size. Otherwise the value is a
        // lerp; for example, 5 of 10 gives the midpoint.
        if(!isLast)
        {
            float alpha = localDistance / distanceToNext;
            result = Vector2.Lerp(result, nextCameraNode.framingSize, alpha);
        }
        
        return result;
    }
    
    public float FollowDistanceFromLocalPathPosition(float localDistance)
    {
        if(localDistance < 0f)
        {
            if(!isFirst)
                return previousCameraNode.FollowDistanceFromLocalPathPosition(previousNode.distanceToNext + localDistance);
            else
                return FollowDistanceFromLocalPathPosition(0f);
        }
        
        if(localDistance > distanceToNext)
        {
            if(!isLast)
                return nextCameraNode.FollowDistanceFromLocalPathPosition(localDistance - distanceToNext);
            else
                return FollowDistanceFromLocalPathPosition(distanceToNext);
        }
        
        
        // Same lookup as the framing size, applied to the follow distance.
        float result = followDistance;
        
        if(!isLast)
        {
            float alpha = localDistance / distanceToNext;
            result = Mathf.Lerp(result, nextCameraNode.followDistance, alpha);
        }
        
        return result;
    }
}
