/*
 * Routes camera effect requests by CameraFunctionType to CameraFunction components. Awake collects
 * the ones already on this object and its children, keyed by their type. When a request names a
 * type that is not registered yet, AddFunction attaches a Shake, ZoomIn or ZoomOut to this object
 * and registers it. Each Play or Stop call then forwards to the single component registered for
 * that type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{
    public class CameraAction : MonoBehaviour
    {
        Dictionary<CameraFunctionType, CameraFunction> functionDict = new Dictionary<CameraFunctionType, CameraFunction>();
        void Awake()
        {
            SortFunction();
        }

        void SortFunction()
        {
            // OrderBy is stable, so when two children share a type, the one found later replaces
            // the earlier one in the dictionary.
            IOrderedEnumerable<CameraFunction> sortList = GetComponentsInChildren<CameraFunction>().OrderBy(function => function.FunctionType);
            List<CameraFunction> list = sortList.ToList();
            foreach (CameraFunction function in list)
            {
                functionDict[function.FunctionType] = function;
            }
        }

        public void PlayAction(CameraFunctionType functionType)
        {
            if (!HasFunction(functionType))
                AddFunction(functionType);

            functionDict[functionType].PlayAction();
        }

        public void PlayAction(CameraFunctionType functionType, params float[] conditions)
        {
            if (!HasFunction(functionType))
                AddFunction(functionType);

            functionDict[functionType].PlayAction(conditions);
        }

        public void StopAction(CameraFunctionType functionType)
        {
            if (!HasFunction(functionType))
                AddFunction(functionType);

            functionDict[functionType].StopAction();
        }

        bool HasFunction(CameraFunctionType key)
        {
            return functionDict.ContainsKey(key);
        }

        void AddFunction(CameraFunctionType type)
        {
            CameraFunction function = null;
            // Only these three types can be created on demand; any other type leaves function null
            // and logs an error instead of registering.
            switch (type)
            {
                // On an active object, AddComponent runs the new component's Awake at once, which
                // fills targetCamera and sets its own functionType.
                case CameraFunctionType.SHAKE: function = gameObject.AddComponent<Shake>(); break;
                case CameraFunctionType.ZOOM_IN: function = gameObject.AddComponent<ZoomIn>(); break;
                case CameraFunctionType.ZOOM_OUT: function = gameObject.AddComponent<ZoomOut>(); break;
                default: break;
            }
            if (function != null)
            {
                functionDict.Add(type, function);
            }
            else
            {
                Debug.LogError("error. camera hasn't " + type + " function.");
            }
        }
    }
}
