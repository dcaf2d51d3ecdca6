#!/bin/sh
# Stand-in for Premiere Pro: keeps a process named "Adobe Premiere Pro" (a copy of sleep)
# running until this script is stopped, so that the setup window's warning can be seen.
dir=$(mktemp -d)
cp "$(command -v sleep)" "$dir/Adobe Premiere Pro"
"$dir/Adobe Premiere Pro" infinity &
trap 'kill $!; rm -rf "$dir"; exit 0' INT TERM
wait
