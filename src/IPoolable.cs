using UnityEngine;

public interface IPoolable
{
    bool FreeToUse { get; }

    GameObject Prefab { get; set; }

    void Use();

    void Free();
}
