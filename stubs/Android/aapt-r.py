#!/usr/bin/env python3
"""Stand-in for Xamarin's resource build: Debian's aapt makes R from the app's Resources/,
and this script turns R.java into the C# Resource class (Resource.designer.cs).

aapt needs the framework's attributes (android.jar); a tiny framework package is made first
from the android:* attributes that the layouts use.

usage: aapt-r.py RESOURCES MANIFEST WORKDIR OUTPUT.cs
"""
import os
import re
import shutil
import subprocess
import sys

res, manifest, work, output = sys.argv[1:5]
os.makedirs(os.path.join(work, "fw", "res", "values"), exist_ok=True)

# As Xamarin does, file names may have capitals: aapt gets a lower-case copy, and the
# generated names get their capitals back.
copy = os.path.join(work, "res")
shutil.rmtree(copy, ignore_errors=True)
original = {}
for root, _, files in os.walk(res):
    target = os.path.join(copy, os.path.relpath(root, res))
    os.makedirs(target, exist_ok=True)
    for name in files:
        stem = os.path.splitext(name)[0]
        original[stem.lower()] = stem
        shutil.copy(os.path.join(root, name), os.path.join(target, name.lower()))
res = copy

attrs = {"id", "text", "visibility", "layout_width", "layout_height", "orientation"}
for path in [manifest] + [os.path.join(r, n) for r, _, fs in os.walk(res) for n in fs if n.endswith(".xml")]:
    with open(path, encoding="utf-8") as f:
        attrs.update(re.findall(r"\bandroid:(\w+)\s*=", f.read()))

fmt = "reference|string|boolean|integer|float|dimension|color|fraction"
with open(os.path.join(work, "fw", "res", "values", "attrs.xml"), "w") as f:
    f.write("<resources>\n")
    for i, a in enumerate(sorted(attrs)):
        f.write(f'<attr name="{a}" format="{fmt}"/><public type="attr" name="{a}" id="0x0101{i:04x}"/>\n')
    f.write("</resources>\n")
with open(os.path.join(work, "fw", "AndroidManifest.xml"), "w") as f:
    f.write('<manifest xmlns:android="http://schemas.android.com/apk/res/android" package="android"/>\n')

fw = os.path.join(work, "fw.apk")
java = os.path.join(work, "java")
os.makedirs(java, exist_ok=True)
subprocess.run(["aapt", "package", "-f", "-x", "-M", os.path.join(work, "fw", "AndroidManifest.xml"),
                "-S", os.path.join(work, "fw", "res"), "-F", fw], check=True)
subprocess.run(["aapt", "package", "-f", "-m", "-J", java, "-M", manifest, "-S", res, "-I", fw], check=True)

names = {"attr": "Attribute", "bool": "Boolean", "dimen": "Dimension", "id": "Id", "layout": "Layout",
         "string": "String", "drawable": "Drawable", "color": "Color", "style": "Style", "array": "Array",
         "integer": "Integer", "raw": "Raw", "menu": "Menu", "anim": "Animation", "xml": "Xml"}
out = ["// Generated at build from Resources/ by aapt (stubs/Android/aapt-r.py). Do not edit.",
       "namespace ZENDENIX.Mobile.Droid", "{", "    public partial class Resource", "    {"]
for root, _, files in os.walk(java):
    for name in files:
        if name == "R.java":
            with open(os.path.join(root, name)) as f:
                text = f.read()
            for cls, body in re.findall(r"public static final class (\w+) \{(.*?)\n    \}", text, re.S):
                out.append(f"        public partial class {names.get(cls, cls.capitalize())}")
                out.append("        {")
                for field, value in re.findall(r"public static final int (\w+)=(0x[0-9a-f]+);", body):
                    if cls not in ("string", "id", "dimen", "bool", "color", "style", "array", "integer", "attr"):
                        field = original.get(field, field)
                    out.append(f"            public const int {field} = {value};")
                out.append("        }")
out += ["    }", "}", ""]
os.makedirs(os.path.dirname(output) or ".", exist_ok=True)
with open(output, "w") as f:
    f.write("\n".join(out))
