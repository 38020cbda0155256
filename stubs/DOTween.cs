// Plain stand-in for DOTween: TotemObjects.cs and SmoothFollow2D.cs import it and call nothing of it.
namespace DG.Tweening { }
