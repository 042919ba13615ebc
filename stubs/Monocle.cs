// Stand-in of the game's engine, Monocle: only the members that the mod and the example call.
using Microsoft.Xna.Framework;

namespace Monocle {
    public static class Engine {
        public static int Height = 1080;
    }

    public class ComponentList {
        public void Update() { }
    }

    public class Entity {
        public Scene Scene;
        public Vector2 Position;
        public Vector2 Center => Position;
        public ComponentList Components = new();

        public virtual void Update() { }
        public virtual void Render() { }
        public void RemoveSelf() => Scene?.Remove(this);
    }

    // One frame is Update() then Render() over the scene's entities, in the order they were added.
    public class Scene {
        public List<Entity> Entities = new();

        public void Add(Entity entity) {
            if (!Entities.Contains(entity))
                Entities.Add(entity);
            entity.Scene = this;
        }

        public void Remove(Entity entity) {
            Entities.Remove(entity);
            entity.Scene = null;
        }

        public void Update() => Entities.ToList().ForEach(entity => entity.Update());
        public void Render() => Entities.ToList().ForEach(entity => entity.Render());
    }

    // Pressed is set by the host for the frame in which the button goes down.
    public class VirtualButton {
        public string Name;
        public bool Pressed;

        public void ConsumeBuffer() => Pressed = false;
    }

    // No renderer: each thing drawn is one line on standard output.
    public class MTexture {
        public string Name;
        public int Width = 64;

        public void Draw(Vector2 position, Vector2 origin, Color color, float scale) =>
            Console.WriteLine($"glyph [{Name}] at {position.X} {position.Y}, scale {scale}");
    }
}
