/*
 * Binds an NGUI label to a key taken from its GameObject name; a null, empty or literal "null" key
 * counts as missing.
 */
using UnityEngine;
using System;

[Serializable]
public class BJLanguageTextPair : LanguageTextPair {
    public string key = null;
    public bool isUseEnum = false;
    public BJLanguageTextPair(){}
    public BJLanguageTextPair(UILabel txt) {
        
        label = txt;
        key = txt.gameObject.name;
    }
    protected override bool CheckNull() {
        return key == null || key == string.Empty || key == "null";
    }
    public override string GetKeyStr() {
        return key;
    }
}
