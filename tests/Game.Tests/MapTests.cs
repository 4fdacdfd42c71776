/*
 * Tests the object pool and the house prefab inside a started game. Pooled pieces come out active
 * with their activation run, and they go back to the pool when deactivated. A house copy builds
 * its model scale from the prefab's stored scale.
 */
using Dralavel;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapTests : EngineTest
    {
        [Fact]
        public void ObjectPutterHandsOutActivatedCopiesAndReusesTheFreedOnes()
        {
            StartGame();
            var putter = ObjectPutter.Instance;

            var first = putter.PutObject(SpawnerType.Car);
            var second = putter.PutObject(SpawnerType.Car);
            Assert.NotSame(first, second);
            Assert.True(first.gameObject.activeInHierarchy);
            var car = first.GetComponent<Obstacle>();
            Assert.Equal(SpawnerType.Car, car.MySpawnerType);
            Assert.True((bool)typeof(Obstacle).GetField("canMove", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(car)); // OnActivate ran

            // Deactivating the first copy frees it, so the next request gets it back. The second
            // copy is still active and is not handed out again.
            car.Deactivate();
            Assert.False(first.gameObject.activeSelf);
            Assert.Same(first, putter.PutObject(SpawnerType.Car));
            Assert.NotSame(second, putter.PutObject(SpawnerType.Car));
        }

        [Fact]
        public void AHouseKeepsTheProportionsOfItsScale()
        {
            StartGame();
            var prefabs = (System.Collections.Generic.List<ObjectPutter.PutInfo>)typeof(ObjectPutter).GetField("prefabList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(ObjectPutter.Instance);
            var house = prefabs.Find(p => p.type == SpawnerType.House).prefab.GetComponent<House>();
            // Setting initScale on the prefab before instantiating makes the copy build its model
            // scale from 1, 2, 3. Only the ratios are checked, to three decimal places.
            typeof(House).GetField("initScale", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(house, new Vector3(1f, 2f, 3f));
            var scale = Object.Instantiate(house).transform.Find("Model").localScale;
            Assert.Equal(2f, scale.y / scale.x, 3);
            Assert.Equal(3f, scale.z / scale.x, 3);
        }
    }
}
