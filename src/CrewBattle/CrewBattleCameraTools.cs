using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CrewBattle
{
    public static class CrewBattleCameraTools
    {
        public static IEnumerator ZoomCameraToPoint(Transform cameraTransform, Vector3 position, float zoomAmount, float timeToZoom)
        {
            tk2dCamera cameraScript = Camera.main.GetComponent<tk2dCamera>();
            float timeCount = 0f;
            Vector3 originalPosition = Camera.main.transform.position;
            float originalZoom = cameraScript.ZoomFactor;
            while (timeCount < timeToZoom)
            {
                timeCount = timeCount + Time.deltaTime;
                float perComplete = Mathf.Clamp(timeCount / timeToZoom, 0f, 1f);
                cameraScript.ZoomFactor = Mathf.Lerp(originalZoom, zoomAmount, perComplete);
                Camera.main.transform.position = Vector3.Lerp(originalPosition, position, perComplete);
                yield return null;
            }
            Camera.main.transform.position = position;
            cameraScript.ZoomFactor = zoomAmount;
        }

        public static IEnumerator RotateCameraToAngle(Transform cameraTransform, float angle, float timeToRotate)
        {
            float timeCount = 0f;
            float originalAngle = cameraTransform.rotation.eulerAngles.z;
            while (timeCount < timeToRotate)
            {
                timeCount = timeCount + Time.deltaTime;
                float perComplete = Mathf.Clamp(timeCount / timeToRotate, 0f, 1f);
                float newAngle = Mathf.Lerp(originalAngle, angle, perComplete);
                cameraTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, newAngle));
                yield return null;
            }
            cameraTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
        }

        public static IEnumerator ShakeCameraForTime(Transform cameraTransform, float shakeSpeed, float shakeSize, float shakeDuration, float delay = 0f)
        {
            if (delay != 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            float timeCount = 0f;
            Vector3 originalPosition = Camera.main.transform.localPosition;
            while (timeCount < shakeDuration)
            {
                timeCount = timeCount + Time.deltaTime;
                Vector3 pos = originalPosition;
                pos.x += Mathf.Sin(Time.time * shakeSpeed) * shakeSize;
                cameraTransform.localPosition = pos;
                yield return null;
            }
            cameraTransform.localPosition = originalPosition;
        }
    }
}
