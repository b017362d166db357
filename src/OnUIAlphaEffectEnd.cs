public delegate void OnUIAlphaEffectEnd(string key);
