using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SliderCrystalTests
{
    [Fact]
    public void UpdateValueFillsThatManyImagesAndIgnoresOtherValues()
    {
        Engine.Clear();
        var slider = new GameObject("Crystals").AddComponent<SliderCrystalScript>();
        slider.s1 = new Sprite();
        slider.s2 = new Sprite();
        Image[] images = { slider.I1 = slider.gameObject.AddComponent<Image>(), slider.I2 = slider.gameObject.AddComponent<Image>(), slider.I3 = slider.gameObject.AddComponent<Image>(), slider.I4 = slider.gameObject.AddComponent<Image>() };
        for (int v = 0; v <= 4; v++)
        {
            slider.UpdateValue(v);
            Assert.Equal(v, slider.value);
            // The first v images show s2 and the rest show s1, so v=2 gives s2, s2, s1, s1.
            for (int i = 0; i < 4; i++) Assert.Same(i < v ? slider.s2 : slider.s1, images[i].sprite);
        }
        // Out-of-range inputs 5 and -1 must leave value at 4, with every image still showing s2.
        slider.UpdateValue(5);
        slider.UpdateValue(-1);
        Assert.Equal(4, slider.value);
        Assert.All(images, image => Assert.Same(slider.s2, image.sprite));
    }
}
