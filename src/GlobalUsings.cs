// Several files use the UnityUtility types (CSerializer, EffectBase, ...) without naming the namespace.
global using UnityUtility;
