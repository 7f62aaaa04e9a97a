// The start: does what the Unity engine does for a scene that holds the text input, and no more.
// It makes the camera Text3DSetting.TextCamera names and an object with FlyingText3DInput, pumps
// frames, types the text it was given, prints the text object's meshes and ends editing.
using System;
using PriviZo.FlyingText3D;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string typed = args.Length > 0 ? string.Join(" ", args) : "Hello 你好";

        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -500);
        Text3DSetting.TextCamera = camera;

        FlyingText3DInput input = new GameObject("Text").AddComponent<FlyingText3DInput>();
        input.onEndEdit.AddListener(text => Console.WriteLine("Submitted: " + text));
        Engine.Step();

        foreach (char c in typed)
        {
            input.ProcessEvent(new Event { type = EventType.KeyDown, character = c });
        }
        Engine.Step();
        Engine.Step();

        Console.WriteLine("Text: " + input.text);
        TextObjectInfo textObject = input.GetComponentInChildren<TextObjectInfo>();
        foreach (MeshFilter filter in textObject.GetComponentsInChildren<MeshFilter>())
        {
            Mesh mesh = filter.sharedMesh;
            Console.WriteLine("{0}: {1} vertices, {2} triangles, bounds {3} to {4}",
                filter.name, mesh.vertexCount, mesh.triangles.Length / 3, mesh.bounds.min, mesh.bounds.max);
        }

        input.DeactivateInputField();
        Engine.Step();
        return 0;
    }
}
