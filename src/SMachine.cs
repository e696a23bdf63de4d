/*
 * Describes one machine build as inventory indices for its parts, pilot, five weapon slots and a
 * list of utilities, with -1 marking an empty slot. Read and Write serialize it in a fixed field
 * order, with the utility list prefixed by its count. IsInUse tells whether an inventory item is
 * equipped in a part, weapon or utility slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class SMachine {
    public string name;

    public int upperPartIndex;
    public int lowerPartIndex;

    public int powerGenIndex;
    public int fcsIndex;

    public int pilotIndex;

    public const int WEAPON_SLOT_COUNT = 5;
    public const int UTIL_SLOT_COUNT = 3;

    public int[] arrWeaponIndices = new int[WEAPON_SLOT_COUNT];

    public List<int> listUtilIndices = new List<int>();

    public SMachine() {
        Init();
    }

    public void Init() {
        name = string.Empty;

        ClearAllParts();
    }

    public void ClearWeapons() {
        for (int i = 0; i < WEAPON_SLOT_COUNT; i++) arrWeaponIndices[i] = -1;
    }

    public void ClearUtilities() {
        listUtilIndices.Clear();
    }

    public void ClearAllParts() {
        upperPartIndex = -1;
        lowerPartIndex = -1;

        powerGenIndex = -1;
        fcsIndex = -1;

        pilotIndex = -1;

        if (arrWeaponIndices != null) ClearWeapons();
        if (listUtilIndices != null) ClearUtilities();
    }

    /// <summary>
    /// pilotIndex is not checked here. Passing -1 returns true for any machine with an empty part
    /// or weapon slot.
    /// </summary>
    public bool IsInUse(int inventoryIndex) {
        if (upperPartIndex == inventoryIndex) return true;
        if (lowerPartIndex == inventoryIndex) return true;

        for (int i = 0; i < 5; i++) {   // weapon
            if (arrWeaponIndices[i] == inventoryIndex) return true;
        }

        if (powerGenIndex == inventoryIndex) return true;
        if (fcsIndex == inventoryIndex) return true;

        if (listUtilIndices.Contains(inventoryIndex)) return true;

        return false;
    }

    // Read에서 꺼낼 때 넣는 순서대로 꺼내지 않으면 에러
    public static SMachine Read(BinaryReader br) {
        SMachine tempMachine = new SMachine();
        tempMachine.name = br.ReadString();

        tempMachine.upperPartIndex = br.ReadInt32();
        tempMachine.lowerPartIndex = br.ReadInt32();

        tempMachine.powerGenIndex = br.ReadInt32();
        tempMachine.fcsIndex = br.ReadInt32();

        tempMachine.pilotIndex = br.ReadInt32();

        for (int i = 0; i < WEAPON_SLOT_COUNT; i++) {
            tempMachine.arrWeaponIndices[i] = br.ReadInt32();
        }

        // The count comes from the stream, so the list gets exactly as many utilities as were
        // written, possibly zero; the new machine's list starts empty from the constructor.
        int count = br.ReadInt32();
        for (int i = 0; i < count; i++) {
            tempMachine.listUtilIndices.Add(br.ReadInt32());
        }

        return tempMachine;
    }

    /// <summary>
    /// Layout: the name string, five ints for parts, generator, FCS and pilot, five weapon ints,
    /// then the utility count and its ints; two utilities, for example, add 12 bytes after the
    /// weapons.
    /// </summary>
    public void Write(BinaryWriter bw) {
        bw.Write(name);

        bw.Write(upperPartIndex);
        bw.Write(lowerPartIndex);

        bw.Write(powerGenIndex);
        bw.Write(fcsIndex);

        bw.Write(pilotIndex);

        for (int i = 0; i < WEAPON_SLOT_COUNT; i++) {
            bw.Write(arrWeaponIndices[i]);
        }

        int count = listUtilIndices.Count;
        bw.Write(count);
        for (int i = 0; i < count; i++) {
            bw.Write(listUtilIndices[i]);
        }
    }

}
