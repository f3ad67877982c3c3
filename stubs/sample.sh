#!/usr/bin/env bash
# Sample installations for the host stand-in: lays out one plug-in as installed under samples/ (once),
# with the files its jobs read, and starts the host stand-in on it.
#   bash stubs/sample.sh PLUGIN COMMAND [FILE]
# PLUGIN: AutomationDesk ModelCompare TargetLink RealTimeTesting ConfigurationDeskRapidPro Help SystemDesk
set -euo pipefail
repo="$(cd "$(dirname "$0")/.." && pwd)"
plugin="$1"; shift
bin=bin/Debug/net48
host="$repo/stubs/SessionManagerHost/$bin/SessionManagerHost.exe"
standin="$repo/stubs/ProgramStandIn/$bin/ProgramStandIn.exe"
[ -f "$host" ] && [ -f "$standin" ] || dotnet build "$repo/SessionManagerPlugins.slnx" -nologo -v q >&2
out="$repo/src/$plugin/SessionManagerPlugin/$bin"
dll="$out/torneTec.$plugin.SessionManagerPlugin.dll"
[ -f "$dll" ] || { echo "unknown plug-in: $plugin" >&2; exit 2; }
sample="$repo/samples/$plugin"

# install ROOT PLUGINFOLDER GUID RELEASE PRODUCT:VERSION...: the plug-in and its installation set file
install() {
  local root="$1" plugins="$1/$2" guid="$3" release="$4"; shift 4
  mkdir -p "$plugins" "$(dirname "$plugins")/Info"
  cp "$dll" "$plugins/"
  { echo "<InstallationSetInstance GUID=\"$guid\" Release=\"$release\" Platform=\"x64\">"
    for product in "$@"; do echo "  <Product UniqueName=\"${product%%:*}\" Version=\"${product##*:}\" />"; done
    echo "</InstallationSetInstance>"; } > "$(dirname "$plugins")/Info/InstallationSetInstance.xml"
}
# file PATH [TEXT]: a file with some content
file() { mkdir -p "$(dirname "$1")"; echo "${2:-sample}" > "$1"; }
# program PATH: the program stand-in copied under another name
program() { mkdir -p "$(dirname "$1")"; cp "$standin" "$1"; cp "$repo/stubs/ProgramStandIn/$bin/torneTec.SessionManager.Interfaces.dll" "$(dirname "$1")/"; }

layout() {
  local data=/usr/share/torneTec local=~/.local/share/torneTec root
  case "$plugin" in
  AutomationDesk)
    root="$sample/AutomationDesk 2024-A"
    install "$root" InstallationSet/SessionManagerPlugins "{6A2D3F10-41C2-4B8E-9D55-0C1A7E2B3F01}" 2024-A AutomationDesk:24.1 AutomationDeskTutorial:24.1
    program "$root/Main/Bin/AutomationDesk.exe"
    file "$root/Main/Bin/AutomationDesk.exe.manifest" "<assembly manifestVersion=\"1.0\"><assemblyIdentity name=\"AutomationDesk\" version=\"24.1.0.0\" /></assembly>"
    file "$root/Main/Log/AutomationDesk_ManifestCollector.log"
    file "$root/Main/Log/Tutorial_ManifestCollector.log"
    file "$root/Setup/setup.ilg" ;;
  ModelCompare)
    root="$sample/ModelCompare 2024-A"
    install "$root" InstallationSet/SessionManagerPlugins "{7B3E4A21-52D3-4C9F-8E66-1D2B8F3C4A02}" 2024-A ModelCompare:3.1 ModelCompareViewer:3.1
    mkdir -p "$root/Matlab/Config" "$root/Bin" ;;
  TargetLink)
    local guid="{8C4F5B32-63E4-4DA0-9F77-2E3C9A4D5B03}"
    root="$sample/TargetLink 2024-A"
    install "$root" InstallationSet/SessionManagerPlugins "$guid" 2024-A TargetLink:5.3 TargetLink_BS:5.3 TargetLinkDocumentation:5.3
    mkdir -p "$root/Matlab/Local" "$root/Bin"
    file "$root/Setup/setup.ilg"
    file "$data/$guid/TargetLink/5.3/log/TargetLinkStartup.log"
    file "$data/$guid/PropertyManager/PropertyManager.log"
    file "$data/$guid/torneTecInstaller/Install.log"
    file "$local/$guid/TargetLink/Preferences.xml" ;;
  RealTimeTesting)
    root="$sample/torneTec/rls2024a"
    install "$root" installationset/sessionmanagerplugins "{9D5A6C43-74F5-4EB1-8A88-3F4DAB5E6C04}" RLS2024-A RealTimeTesting:5.3
    cp "$out"/RealTimeTesting_*.xml "$root/installationset/sessionmanagerplugins/"
    file "$root/main/bin/RealTimeTestManagerServer"
    file "$root/main/python/rtt/__init__.py" '__version__ = "$Revision: 1742 $"'
    file "$root/global/license/rtt.lic"
    file "$root/global/RealTimeTesting_5.2.xml" "<RttInstallationSettings><InstallationSettings><RegistrySettings /></InstallationSettings></RttInstallationSettings>"
    mkdir -p /usr/local/lib/python3.12/dist-packages ;;
  ConfigurationDeskRapidPro)
    local guid="{AE6B7D54-85A6-4FC2-9B99-4A5EBC6F7D05}"
    root="$sample/ConfigurationDesk 2024-A"
    install "$root" InstallationSet/SessionManagerPlugins "$guid" 2024-A ConfigurationDeskRP:24.1
    cp "$out/SupportInformation.xml" "$root/InstallationSet/SessionManagerPlugins/"
    program "$root/Bin/ConfigurationDeskRP.exe"
    file "$data/$guid/ConfigurationDeskRP/Logs/ConfigurationDeskRP.log"
    file "$data/$guid/ConfigurationDeskRP/Logs/Build/Build.txt"
    file "$local/$guid/ConfigurationDeskRP/Settings.xml" ;;
  Help)
    root="$sample/torneTec 2024-A/Help/HelpDesk"
    install "$root" InstallationSet/SessionManagerPlugins "{BF7C8E65-96B7-40D3-8CAA-5B6FCD7A8E06}" 2024-A HelpDesk:24.1
    program "$sample/torneTec 2024-A/HelpDeskAccess/bin/HelpInstaller.exe"
    file "$root/Data/Guide.pdf"
    file /usr/share/Acolada/Cobrili/HelpSetStorage/torneTecHelp/logs/Cobrili.log ;;
  SystemDesk)
    local guid="{C08D9F76-A7C8-41E4-9DBB-6C7ADE8B9F07}"
    root="$sample/SystemDesk 2024-A"
    install "$root" InstallationSet/SessionManagerPlugins "$guid" 2024-A SystemDesk:5.3
    program "$root/Bin/SystemDesk.exe"
    program "$root/Bin/SystemDeskProtocolHandler.exe"
    file "$root/Bin/SystemDesk.tlb"
    file "$data/$guid/torneTecInstaller/Setup.log"
    file "$data/$guid/License.dat"
    file ~/.config/torneTec/SystemDesk\ 5.3/Settings.xml
    file ~/.config/torneTec/SystemDesk\ 5.3/SystemDesk.log
    file "$local/SystemDesk 5.3/Cache.xml" ;;
  esac
}
[ -d "$sample" ] || layout
installed="$(find "$sample" -name "torneTec.$plugin.SessionManagerPlugin.dll" | head -1)"
cp "$dll" "$installed"
MONO_IOMAP=all exec mono "$host" "$installed" "$@"
