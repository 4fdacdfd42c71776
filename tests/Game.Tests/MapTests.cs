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

            car.Deactivate();
            Assert.False(first.gameObject.activeSelf);
            Assert.Same(first, putter.PutObject(SpawnerType.Car));
            Assert.NotSame(second, putter.PutObject(SpawnerType.Car));
        }
    }
}
