// Stand-in for the host's sprite library (Futile): nodes, sprites, meshes and containers hold what is drawn so it can
// be read; the atlas manager reads a mod's atlas files and knows the host's own sprite names. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// One static atlas manager is shared by all sprites: each FSprite constructor looks its element up
/// there, so a name that is neither a host name nor a frame added by an earlier LoadAtlas throws
/// KeyNotFoundException. AddChild first detaches a node from its old container, so a node has one
/// parent. A TriangleMesh gets one white vertex per index up to its highest.
/// </summary>
public static class Futile
{
    public static FAtlasManager atlasManager = new FAtlasManager();
}

public class FAtlasElement
{
    public FAtlasElement(string name)
    {
        this.name = name;
    }

    public string name;
}

public class FAtlasManager
{
    // The host's own atlas: the names of its sprites that the plug-in asks for, and its numbered ones from 0.
    private static readonly string hostElements = "BodyA HipsA LegsAAir0 LegsAPole LegsAVerticalPole LegsAWall OnTopOfTerrainHand OnTopOfTerrainHand2 Futile_White pixel guardEye WormEye Circle20";
    private static readonly (string prefix, int count)[] hostNumberedElements = { ("LegsA", 7), ("LegsACrawling", 7), ("LegsAClimbing", 7), ("LegsAOnPole", 7), ("PlayerArm", 13), ("BioSpear", 4) };

    // Where the game keeps the mod's files.
    public string modFolder = Path.Combine(AppContext.BaseDirectory, "mod");

    public readonly List<string> loadedAtlases = new List<string>();

    private readonly Dictionary<string, FAtlasElement> elements = new Dictionary<string, FAtlasElement>();

    public FAtlasManager()
    {
        foreach (string name in hostElements.Split(' '))
        {
            elements[name] = new FAtlasElement(name);
        }
        foreach ((string prefix, int count) in hostNumberedElements)
        {
            for (int i = 0; i < count; i++)
            {
                elements[prefix + i] = new FAtlasElement(prefix + i);
            }
        }
    }

    // Reads the atlas's frames (Futile's JSON) and learns each frame's element name.
    public void LoadAtlas(string atlasPath)
    {
        string text = File.ReadAllText(Path.Combine(modFolder, atlasPath + ".txt"));
        // Only frame names are kept, with any .png suffix dropped; no texture is loaded, unlike
        // Futile, whose atlas loading also loads the image.
        foreach (Match match in Regex.Matches(text, "\"([^\"]+?)(?:\\.png)?\"\\s*:\\s*\\{\\s*\"frame\""))
        {
            elements[match.Groups[1].Value] = new FAtlasElement(match.Groups[1].Value);
        }
        loadedAtlases.Add(atlasPath);
    }

    public FAtlasElement GetElementWithName(string elementName)
    {
        if (!elements.TryGetValue(elementName, out FAtlasElement element))
        {
            throw new KeyNotFoundException("Couldn't find element named '" + elementName + "'");
        }
        return element;
    }
}

public class FShader
{
    public FShader(string name)
    {
        this.name = name;
    }

    public string name;

    public static FShader Basic = new FShader("Basic");

    public static FShader defaultShader = Basic;
}

public class FNode
{
    public float x;
    public float y;
    public float rotation;
    public float scaleX = 1f;
    public float scaleY = 1f;
    public float alpha = 1f;
    public bool isVisible = true;
    public FContainer container;

    public float scale
    {
        get => scaleX;
        set => scaleX = scaleY = value;
    }

    public void RemoveFromContainer()
    {
        container?.children.Remove(this);
        container = null;
    }
}

public class FContainer : FNode
{
    public readonly List<FNode> children = new List<FNode>();

    public void AddChild(FNode node)
    {
        node.RemoveFromContainer();
        children.Add(node);
        node.container = this;
    }
}

public class FFacetElementNode : FNode
{
    public FAtlasElement element;
}

public class FSprite : FFacetElementNode
{
    public FSprite(string elementName, bool quadType)
    {
        element = Futile.atlasManager.GetElementWithName(elementName);
    }

    public Color color = Color.white;
    public FShader shader = FShader.defaultShader;
    public float anchorX = 0.5f;
    public float anchorY = 0.5f;
}

public class TriangleMesh : FSprite
{
    public TriangleMesh(string elementName, Triangle[] triangles, bool customColor, bool atlasedImage) : base(elementName, true)
    {
        this.triangles = triangles;
        int count = 0;
        foreach (Triangle triangle in triangles)
        {
            count = Math.Max(count, Math.Max(triangle.a, Math.Max(triangle.b, triangle.c)) + 1);
        }
        vertices = new Vector2[count];
        verticeColors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            verticeColors[i] = Color.white;
        }
    }

    public Triangle[] triangles;
    public Vector2[] vertices;
    public Color[] verticeColors;

    public void MoveVertice(int ind, Vector2 pos)
    {
        vertices[ind] = pos;
    }

    // A strip of four vertices a segment (one less with a pointy tip), each three in a row a triangle.
    public static TriangleMesh MakeLongMesh(int segments, bool pointyTip, bool customColor)
    {
        var triangles = new Triangle[segments * 4 - (pointyTip ? 3 : 2)];
        for (int i = 0; i < triangles.Length; i++)
        {
            triangles[i] = new Triangle(i, i + 1, i + 2);
        }
        return new TriangleMesh("Futile_White", triangles, customColor, false);
    }

    public struct Triangle
    {
        public Triangle(int a, int b, int c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }

        public int a;
        public int b;
        public int c;
    }
}
