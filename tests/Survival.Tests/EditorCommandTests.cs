/*
 * These tests cover the editor's scene tools: tools that set objects on the ground, group or swap
 * children, scatter prefabs, remove near duplicates, find static objects and number resources and
 * animals. Each test builds its scene from bare GameObjects through the Ground and Child helpers.
 * It then calls the tool's command directly and checks the positions, names, counts or ids that
 * result.
 */
using System.Linq;
using SurvivalClient.EditorHelper;
using UnityEngine;
using WelneTo.Helper;
using Xunit;

// The editor's context-menu commands, each on a small scene of its own.
public class EditorCommandTests : GameTest
{
    // A ground whose top is at y = 5, tagged as the map.
    private static GameObject Ground()
    {
        var ground = new GameObject("Ground");
        ground.tag = "Map";
        ground.transform.position = new Vector3(0f, 4.5f, 0f);
        // The box is 100 units wide and centred on the origin, so it spans -50 to 50 in x and z. A
        // stone at x = -80 is therefore off the ground.
        ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        return ground;
    }

    private static Transform Child(Transform parent, string name, Vector3 position)
    {
        var child = new GameObject(name).transform;
        child.SetParent(parent, false);
        // The position is set after parenting and in world space, so the parent's transform does
        // not shift it.
        child.position = position;
        return child;
    }

    [Fact]
    public void ObjectsAreSetOnTheGround()
    {
        Ground();
        var house = new GameObject("House");
        house.tag = "House";
        house.transform.position = new Vector3(20f, 7.5f, 0f);
        // The house's box is centred at y 7.5 and is 5 units high, so its roof is at y = 10. It
        // covers x from 18 to 22.
        house.AddComponent<BoxCollider>().size = new Vector3(4f, 5f, 4f);

        var terrain = new GameObject("Palms").AddComponent<SetOnTerrain>();
        Transform under = Child(terrain.transform, "Palm", new Vector3(0f, -3f, 0f));
        Transform onRoof = Child(terrain.transform, "Palm", new Vector3(20f, 30f, 0f));
        terrain.SetChilds();
        // The palm below the ground is raised to the ground's top at 5, and the palm above the
        // house is lowered onto its roof at 10.
        Assert.Equal(5f, under.position.y, 3);
        Assert.Equal(10f, onRoof.position.y, 3);

        var ground = new GameObject("Stones").AddComponent<SetOnGround>();
        Transform offMap = Child(ground.transform, "Stone", new Vector3(-80f, 40f, 0f));
        Transform stone = Child(ground.transform, "Stone", new Vector3(-10f, 40f, 0f));
        ground.Set();
        // SetOnGround is expected to give y = 4.5, the ground object's own y, not the collider top
        // of 5 that SetOnTerrain used.
        Assert.Equal(4.5f, stone.position.y, 3);
        // At x = -80 there is no ground beneath the stone, so it stays at 40, both here and
        // through SetThis.
        Assert.Equal(40f, offMap.position.y);
        offMap.SetParent(null);
        offMap.gameObject.AddComponent<SetOnGround>().SetThis();
        Assert.Equal(40f, offMap.position.y);
    }

    [Fact]
    public void ChildrenAreGroupedAndSwappedForPrefabs()
    {
        var sort = new GameObject("Island").AddComponent<SortToGrope>();
        sort.strPrefix = "Palm";
        sort.Groupe = new GameObject("Palms").transform;
        Child(sort.transform, "Palm_1", Vector3.zero);
        Child(sort.transform, "Stone_1", Vector3.zero);
        Child(sort.transform, "Palm_2", Vector3.zero);
        sort.Sort();
        // Only the children named with the prefix move into the group, and they land in reverse of
        // their order under the island.
        Assert.Equal(new[] { "Palm_2", "Palm_1" }, Enumerable.Range(0, 2).Select(i => sort.Groupe.GetChild(i).name));
        Assert.Equal("Stone_1", sort.transform.GetChild(0).name);
        Object.DestroyImmediate(sort.gameObject);

        GameObject template = EngineLoop.NewPrefab("Palm_New");
        template.AddComponent<ResourceObject>();
        var swap = new GameObject("Old").AddComponent<SwapOnPrefab>();
        swap.Template = template;
        Transform old = Child(swap.transform, "Palm_Old", new Vector3(3f, 0f, 4f));
        old.localScale = Vector3.one * 2f;
        old.gameObject.AddComponent<ResourceObject>().uniqueId = 10004007;
        swap.Swap();
        // The count is read after Run(0.05f) because Unity removes objects passed to Destroy only
        // at the end of a frame.
        Run(0.05f);
        Transform swapped = swap.transform.GetChild(0);
        Assert.Equal(1, swap.transform.childCount);
        Assert.Equal("Palm_New", swapped.name);
        // The copy keeps the old child's position, scale and ResourceObject uniqueId.
        Assert.Equal(new Vector3(3f, 0f, 4f), swapped.position);
        Assert.Equal(Vector3.one * 2f, swapped.localScale);
        Assert.Equal(10004007, swapped.GetComponent<ResourceObject>().uniqueId);

        var correct = new GameObject("Stones").AddComponent<SwapAndCorrectPrefab>();
        correct.oldTemplate = EngineLoop.NewPrefab("Stone_Old");
        correct.newTemplate = EngineLoop.NewPrefab("Stone_New");
        correct.newTemplate.transform.position = new Vector3(0f, 1f, 0f);
        Child(correct.transform, "Stone_Old", new Vector3(5f, 0f, 5f));
        correct.Swap();
        Assert.Equal(2, correct.transform.childCount);
        // The new template's y of 1 is added to the old child's position, so (5,0,5) becomes
        // (5,1,5). The copy is appended at index 1 beside the old child.
        Assert.Equal(new Vector3(5f, 1f, 5f), correct.transform.GetChild(1).position);
    }

    [Fact]
    public void PrefabsAreScatteredOverTheIsland()
    {
        GameObject ground = Ground();
        var material = new Material(Shader.Find("Standard"));
        material.SetTexture("_Control", new Texture2D(4, 4));
        // The grass template is tied to channel R of the ground material's _Control texture.
        ground.AddComponent<MeshRenderer>().sharedMaterial = material;

        var island = new GameObject("Island").AddComponent<SwapPrefabOnIsland>();
        island.newTestParent = new GameObject("Grass").transform;
        island.PointLD = Child(island.transform, "LD", new Vector3(-30f, 0f, -30f));
        // PointLD and PointRU bound the scatter to -30..30 in x and z, inside the shore square
        // that runs from -40 to 40.
        island.PointRU = Child(island.transform, "RU", new Vector3(30f, 0f, 30f));
        island.PoligonParent = new GameObject("Shore").transform;
        Child(island.PoligonParent, "A", new Vector3(-40f, 0f, -40f));
        Child(island.PoligonParent, "B", new Vector3(-40f, 0f, 40f));
        Child(island.PoligonParent, "C", new Vector3(40f, 0f, 40f));
        Child(island.PoligonParent, "D", new Vector3(40f, 0f, -40f));
        GameObject grass = EngineLoop.NewPrefab("Grass_1");
        island.Templates = new System.Collections.Generic.List<PutTemplates>
        {
            new PutTemplates { Channel = "R", templates = new System.Collections.Generic.List<PutTemplate> { new PutTemplate { Object = grass } } }
        };
        island.SwapAround();

        Transform parent = island.newTestParent;
        Assert.Equal(27, parent.childCount);
        for (int i = 0; i < parent.childCount; i++)
        {
            Assert.Equal("Grass_1", parent.GetChild(i).name);
            // Every blade is set on the ground's top at y = 5.
            Assert.Equal(5f, parent.GetChild(i).position.y, 3);
            Assert.InRange(parent.GetChild(i).position.x, -30f, 30f);
        }
        // At least one blade must lie beyond 10 in both x and z, so the scatter reaches the far
        // corner of the area.
        Assert.Contains(Enumerable.Range(0, parent.childCount), i => parent.GetChild(i).position.x > 10f && parent.GetChild(i).position.z > 10f);
    }

    [Fact]
    public void DuplicatesAreRemovedAndStaticObjectsFound()
    {
        var check = new GameObject("Trees").AddComponent<ChechPosition>();
        Child(check.transform, "Tree", new Vector3(0f, 0f, 0f));
        Child(check.transform, "Tree", new Vector3(0.5f, 0f, 0f));
        Child(check.transform, "Tree", new Vector3(0.8f, 0f, 0f));
        Child(check.transform, "Tree", new Vector3(5f, 0f, 0f));
        check.Check();
        // Of the trees at x = 0, 0.5, 0.8 and 5, those at 0.5 and 0.8, both within 0.8 of the tree
        // at 0, are removed.
        Assert.Equal(2, check.transform.childCount);
        Assert.Equal(5f, check.transform.GetChild(1).position.x);

        var find = new GameObject("Statics").AddComponent<FindStaticObjects>();
        find.Parent = new GameObject("Rocks").transform;
        Transform big = Child(find.Parent, "Rock_Big", Vector3.zero);
        big.gameObject.AddComponent<LODGroup>();
        big.gameObject.layer = LayerMask.NameToLayer("StaticBig");
        Child(find.Parent, "Rock_Small", Vector3.zero).gameObject.AddComponent<LODGroup>();
        Child(find.Parent, "Rock_NoLod", Vector3.zero).gameObject.layer = LayerMask.NameToLayer("StaticBig");
        find.Set();
        // Only the rock that has both an LODGroup and the StaticBig layer is found.
        Assert.Equal(new[] { big.gameObject }, find.objects);
    }

    [Fact]
    public void UniqueIdsAreGivenToResourcesAndAnimals()
    {
        // Each call makes a UniqueIdGroupResources of the given type with count resources under
        // it.
        ResourceObject[] Group(int type, int count)
        {
            var group = new GameObject("Group").AddComponent<UniqueIdGroupResources>();
            group.Type = type;
            return Enumerable.Range(0, count).Select(i => Child(group.transform, "Res", Vector3.zero).gameObject.AddComponent<ResourceObject>()).ToArray();
        }
        ResourceObject[] trees = Group(7, 2).Concat(Group(7, 1)).ToArray();
        ResourceObject[] stones = Group(8, 1);
        new GameObject("Tools").AddComponent<SetUniqueIdResources>().Set();
        // Ids are the type times 1000 plus a running index that continues across groups of the
        // same type: the groups of 2 and 1 trees give 7000, 7001 and 7002. The tool also sets
        // typeId.
        Assert.Equal(new[] { 7000, 7001, 7002 }, trees.Select(r => r.uniqueId));
        Assert.Equal(7, trees[2].typeId);
        Assert.Equal(8000, stones[0].uniqueId);

        AnimalObject[] animals = new[] { 2, 2, 3 }.Select(type =>
        {
            var animal = new GameObject("Animal").AddComponent<AnimalObject>();
            animal.typeId = type;
            return animal;
        }).ToArray();
        new GameObject("Tools").AddComponent<SetUniqueIdAnimals>().Set();
        // Animal ids are the type times 10000 plus a count starting at 1 for each type, so types
        // 2, 2 and 3 give 20001, 20002 and 30001.
        Assert.Equal(new[] { 20001, 20002, 30001 }, animals.Select(a => a.uniqueId));
    }
}
